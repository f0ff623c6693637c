/*
 * Builds a plain stone-segment object from one rhinestone segment record read out of FCM data. The
 * record's Attribute becomes RhinestoneType and its Radius is stored as StoneSize. Each point is
 * copied into a new list of DoublePoint.
 */
using System;
using System.Collections.Generic;
using static Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// 綴客の位置を管理するクラスです。
    /// </summary>
    public class FcmRhinestoneSegmentSection
    {
        /// <summary>
        /// 綴客の種類を返します。
        /// </summary>
        public uint RhinestoneType { get; }
        /// <summary>
        /// 綴客の数を返します。
        /// </summary>
        public uint Count { get; }
        /// <summary>
        /// 綴客のサイズを返します。
        /// </summary>
        public uint StoneSize { get; }
        /// <summary>
        /// 綴客の位置を返します。
        /// </summary>
        public List<DoublePoint> PointList { get; }

        /// <summary>
        /// FCMの綴客データから生成
        /// </summary>
        /// <param name="sec"></param>
        public FcmRhinestoneSegmentSection(RhineStoneSegmentSection sec)
        {
            RhinestoneType = sec.Attribute;
            // Count is copied as read and is never compared with the number of points added to
            // PointList below.
            Count = sec.Count;
            StoneSize = sec.Radius;
            PointList = new List<DoublePoint>();
            foreach (RhineStoneSegmentSection.Point point in sec.Points)
            {
                PointList.Add(new DoublePoint(point.X, point.Y));
            }
        }
    }
}
