/*
 * Converts rhinestone groups between the in-memory group model and the Fcmxcore XML objects, in
 * both directions. ToXml copies a live group's fields into an XML group. It looks up the parent id
 * through the group manager and maps the type and arrangement parameters. FromXml turns an XML
 * group back into an FcmxRhinestoneGroup. CreateGroup then builds a live ready-made or order-made
 * group through the group manager inside fcmxFile.Invoke, and overwrites its id, lock, visibility,
 * angle and parameters with the stored values. FcmxRhinestoneParam does the field-by-field mapping
 * of arrangement parameters that both directions use.
 */
using Fcmxcore;
using ScanCanvas.Fcmx;
using ScanCanvas.Group;
using ScanCanvas.Structures;

namespace ScanCanvas.Rhinestone
{
    /// <summary>
    /// fcmx内の綴客グループ情報となるクラスです。
    /// </summary>
    public class FcmxRhinestoneGroup : FcmxGroup
    {
        /// <summary>
        /// 綴客配置パラメータを返します。
        /// </summary>
        public RhinestoneArrrangementParam ArrangementParam { get; }
        /// <summary>
        /// 綴客の種類を返します。
        /// </summary>
        public RhinestoneType RhinestoneType { get; }

        /// <summary>
        /// 綴客グループから生成
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="rhinestoneGroup"></param>
        public FcmxRhinestoneGroup(IManager manager, RhinestoneGroup rhinestoneGroup)
            : base(manager, rhinestoneGroup)
        {
            //グループのパラメータ
            ArrangementParam = rhinestoneGroup.ArrrangementParam;
            //種別
            RhinestoneType = rhinestoneGroup.RhinestoneType;
        }

        /// <summary>
        /// 綴客グループ
        /// </summary>
        public FcmxRhinestoneGroup(int groupId, int parentGroupId, string name, double rotationAngle, bool locked, bool visible, bool asset, RhinestoneArrrangementParam rhinestoneArrangementParam, RhinestoneType rhinestoneType) : 
            base(groupId, parentGroupId, name, rotationAngle, locked, visible, asset, GroupType.Asset)
        {
            // The base call above always passes GroupType.Asset. The actual rhinestone group type
            // is picked later in CreateGroup from RhinestoneType.
            ArrangementParam = rhinestoneArrangementParam;
            // This is already the model enum, because FromXml converts the XML value before
            // calling this constructor.
            RhinestoneType = rhinestoneType;
        }

        /// <summary>
        /// Xmlの生成
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public static Fcmxcore.RhinestoneGroup ToXml(IManager manager, ScanCanvas.Rhinestone.RhinestoneGroup group)
        {
            //ParentGroupIDの取得
            IGroup parentGroup = manager.GroupManager.FindGroup(group);
            // Whatever FindGroup returns for this group is treated as its parent. A null result,
            // meaning no containing group, is written as -1.
            int parentGroupId = parentGroup == null ? -1 : parentGroup.Id;

            // This is a fresh XML object, so only the fields assigned below carry data from the
            // group.
            Fcmxcore.RhinestoneGroup retGroup = new Fcmxcore.RhinestoneGroup();
            // Group
            retGroup.GroupId = group.Id;
            retGroup.ParentGroupId = parentGroupId;
            retGroup.Name = group.Name;
            // The model's Angle goes out as RotationAngle. CreateGroup reads RotationAngle back
            // into Angle.
            retGroup.RotationAngle = group.Angle;
            retGroup.Lock = group.Locked;
            retGroup.Visible = group.Visible;
            retGroup.Asset = group.IsAsset;
            // Rhinestone
            retGroup.ArrangementParam = FcmxRhinestoneParam.ToXml(group.ArrrangementParam);

            //綴客種類
            switch (group.RhinestoneType)
            {
                // Only the two known types are mapped. For any other value, rhinestone_type keeps
                // whatever default the new XML object holds.
                case ScanCanvas.Rhinestone.RhinestoneType.ReadyMade:
                    retGroup.rhinestone_type = Fcmxcore.RhinestoneGroup.RhinestoneType.readymade;
                    break;
                case ScanCanvas.Rhinestone.RhinestoneType.OrderMade:
                    retGroup.rhinestone_type = Fcmxcore.RhinestoneGroup.RhinestoneType.order;
                    break;
            }

            return retGroup;
        }

        /// <summary>
        /// Xmlから生成
        /// </summary>
        /// <param name="rhinestoneGroup"></param>
        /// <returns></returns>
        internal static FcmxRhinestoneGroup FromXml(Fcmxcore.RhinestoneGroup rhinestoneGroup)
        {
            //綴客種類
            RhinestoneType rhinestoneType = RhinestoneType.ReadyMade;
            // The result is preset to ReadyMade, so an XML value that matches neither case loads
            // as a ready-made group.
            switch (rhinestoneGroup.rhinestone_type)
            {
                case Fcmxcore.RhinestoneGroup.RhinestoneType.readymade:
                    rhinestoneType = RhinestoneType.ReadyMade;
                    break;
                case Fcmxcore.RhinestoneGroup.RhinestoneType.order:
                    rhinestoneType = RhinestoneType.OrderMade;
                    break;
            }

            // ParentGroupId is passed on as read, so -1 still means the group has no parent.
            return new FcmxRhinestoneGroup(
                rhinestoneGroup.GroupId,
                rhinestoneGroup.ParentGroupId,
                rhinestoneGroup.Name,
                rhinestoneGroup.RotationAngle,
                rhinestoneGroup.Lock,
                rhinestoneGroup.Visible,
                rhinestoneGroup.Asset,
                FcmxRhinestoneParam.FromXml(rhinestoneGroup.ArrangementParam),
                rhinestoneType);
        }

        /// <summary>
        /// この綴客情報グループから綴客グループを生成する
        /// </summary>
        /// <param name="fcmxFile"></param>
        /// <param name="groupManager"></param>
        /// <returns></returns>
        public override IGroup CreateGroup(FcmxFile fcmxFile, IGroupManager groupManager)
        {
            // group is assigned inside the delegate given to fcmxFile.Invoke. The lines after the
            // if/else read it, so they rely on Invoke having run the delegate before it returns.
            RhinestoneGroup group = null;

            // Only OrderMade creates an order-made group. Every other type, ReadyMade included,
            // takes the else branch.
            if (RhinestoneType == RhinestoneType.OrderMade)
            {
                fcmxFile.Invoke(() =>
                {
                    // The cast expects groupManager.Create to return a RhinestoneGroup for this
                    // GroupType. The else branch makes the same call with the ready-made type.
                    group = (RhinestoneGroup)groupManager.Create(
                        Name,
                        Asset,
                        true,
                        GroupType.RhinestoneGroup_OrderMade,
                        null);
                });
            }
            else
            {
                fcmxFile.Invoke(() =>
                {
                    group = (RhinestoneGroup)groupManager.Create(
                        Name,
                        Asset,
                        true,
                        GroupType.RhinestoneGroup_ReadyMade,
                        null);
                });
            }

            // The id given by Create is replaced with the GroupId read from the file, which is the
            // same id other XML groups use as their ParentGroupId.
            group.ForceSetId(GroupId);
            group.Locked = Lock;
            group.Visible = Visible;
            group.Angle = RotationAngle;
            // The same parameter instance is assigned, not a copy, so the live group and this
            // object share it afterwards.
            group.ArrrangementParam = ArrangementParam;

            return group;
        }
    }

    /// <summary>
    /// fcmxファイル内の綴客グループのパラメータ
    /// </summary>
    public class FcmxRhinestoneParam
    {
        /// <summary>
        /// 綴客配置パラメータ
        /// </summary>
        public RhinestoneArrrangementParam ArrangementParam { get; }

        /// <summary>
        /// 綴客配置パラメータから生成
        /// </summary>
        /// <param name="arrangementParam"></param>
        public FcmxRhinestoneParam(RhinestoneArrrangementParam arrangementParam)
        {
            ArrangementParam = arrangementParam;
        }

        /// <summary>
        /// Copies AlongLineSpacing first, then maps the pattern one-to-one. It then copies the
        /// remaining numeric fields, after which each side has the same values for them.
        /// </summary>
        public static Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam ToXml(RhinestoneArrrangementParam arrangementParam)
        {
            var retGroup = new Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam();
            //綴客配置パラメータ
            retGroup.AlongLineSpacing = arrangementParam.AlongLineSpacing;
            // Six patterns are handled. Any other value leaves ArrangeType at the XML object's
            // default.
            switch (arrangementParam.ArrangeType)
            {
                case RhinestoneManager.ArrangementPatterns.None:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.None;
                    break;
                case RhinestoneManager.ArrangementPatterns.AlongLine:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.AlongLine;
                    break;
                case RhinestoneManager.ArrangementPatterns.LatticeFill:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.LatticeFill;
                    break;
                case RhinestoneManager.ArrangementPatterns.ContourFill:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.ContourFill;
                    break;
                case RhinestoneManager.ArrangementPatterns.CircularFill:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.CircularFill;
                    break;
                case RhinestoneManager.ArrangementPatterns.FitFill:
                    retGroup.ArrangeType = Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.FitFill;
                    break;
            }

            // RhinestonOffsetSpacing, RhinestoneOffsetDirectionValue and PierceSpacing are not
            // copied into the XML. After a round trip through FromXml they come back at their
            // class defaults.
            retGroup.CircleFillSpacing = arrangementParam.CircleFillSpacing;
            retGroup.CircleFillStartAngle = arrangementParam.CircleFillStartAngle;
            retGroup.CircleFillStep = arrangementParam.CircleFillStep;
            retGroup.ContFillXSpacing = arrangementParam.ContFillXSpacing;
            retGroup.ContFillYSpacing = arrangementParam.ContFillYSpacing;
            retGroup.FitFillDirAngle = arrangementParam.FitFillDirAngle;
            retGroup.FitFillXSpacing = arrangementParam.FitFillXSpacing;
            retGroup.FitFillYSpacing = arrangementParam.FitFillYSpacing;
            retGroup.LatticeFillDirAngle = arrangementParam.LatticeFillDirAngle;
            retGroup.LatticeFillSlantAngle = arrangementParam.LatticeFillSlantAngle;
            retGroup.LatticeFillXSpacing = arrangementParam.LatticeFillXSpacing;
            retGroup.LatticeFillYSpacing = arrangementParam.LatticeFillYSpacing;
            retGroup.RhinestoneSizeSS = arrangementParam.RhinestoneSizeSS;

            return retGroup;
        }

        /// <summary>
        /// Five patterns map directly. None and any unrecognised value both fall to the default
        /// case and load as None.
        /// </summary>
        public static RhinestoneArrrangementParam FromXml(Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam arrangementParam)
        {
            RhinestoneManager.ArrangementPatterns arrangeType;
            switch (arrangementParam.ArrangeType)
            {
                case Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.AlongLine:
                    arrangeType = RhinestoneManager.ArrangementPatterns.AlongLine;
                    break;
                case Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.LatticeFill:
                    arrangeType = RhinestoneManager.ArrangementPatterns.LatticeFill;
                    break;
                case Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.ContourFill:
                    arrangeType = RhinestoneManager.ArrangementPatterns.ContourFill;
                    break;
                case Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.CircularFill:
                    arrangeType = RhinestoneManager.ArrangementPatterns.CircularFill;
                    break;
                case Fcmxcore.RhinestoneGroup.RhinestoneArrrangementParam.ArrangementPatterns.FitFill:
                    arrangeType = RhinestoneManager.ArrangementPatterns.FitFill;
                    break;
                default:
                    arrangeType = RhinestoneManager.ArrangementPatterns.None;
                    break;
            }

            // The object initializer starts from the parameterless constructor, so unlisted
            // members keep class defaults. For example, PierceSpacing becomes 120 and
            // RhinestoneOffsetDirectionValue becomes 1.
            return new RhinestoneArrrangementParam()
            {
                AlongLineSpacing = arrangementParam.AlongLineSpacing,
                ArrangeType = arrangeType,
                CircleFillSpacing = arrangementParam.CircleFillSpacing,
                CircleFillStartAngle = arrangementParam.CircleFillStartAngle,
                CircleFillStep = arrangementParam.CircleFillStep,
                ContFillXSpacing = arrangementParam.ContFillXSpacing,
                ContFillYSpacing = arrangementParam.ContFillYSpacing,
                FitFillDirAngle = arrangementParam.FitFillDirAngle,
                FitFillXSpacing = arrangementParam.FitFillXSpacing,
                FitFillYSpacing = arrangementParam.FitFillYSpacing,
                LatticeFillDirAngle = arrangementParam.LatticeFillDirAngle,
                LatticeFillSlantAngle = arrangementParam.LatticeFillSlantAngle,
                LatticeFillXSpacing = arrangementParam.LatticeFillXSpacing,
                LatticeFillYSpacing = arrangementParam.LatticeFillYSpacing,
                RhinestoneSizeSS = arrangementParam.RhinestoneSizeSS,
            };
        }
    }
}
