/*
 * Declares a mat that collects free forms with asset numbers, names and angles. Arrange places
 * them with the current Arranger into Objects, recording what does not fit in Faileds.
 */
namespace ScanCanvas
{
    using ScanCanvas.Arrange;
    using ScanCanvas.Structures;
    using System.Collections.Generic;

    /// <summary>
    /// 配置計算結果を保持するクラス
    /// </summary>

    public interface IMat
    {
        Arranger CurrentArranger { get; }
        Rect Bounds { get; }
        IList<IObjectInMat> Objects { get; }
        IList<FreeFormInfoOnMatList> Faileds { get; }

        SCObjectProps Props { get; }

        /// <summary>
        /// m_fFinal に情報を追加
        /// </summary>
        bool Add(IFreeForm form, int assetNo, string assetName, double assetAngle);

        void Add(FreeFormInfoOnMat info);

        void Remove(FreeFormInfoOnMat info);

        /// <summary>
        /// 配置
        /// </summary>
        bool Arrange();

        /// <summary>
        /// SC上にMATを展開する
        /// </summary>
        void Deploy(IManager manager);
    }
}
