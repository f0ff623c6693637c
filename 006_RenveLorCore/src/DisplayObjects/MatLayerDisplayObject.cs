/*
 * Wraps one canvas object as a layer-list entry that the view binds to. The constructor does all
 * the classifying: it sorts the object into a free-form shape ("Object") or a group, picks a
 * display name, and derives the Cut and Draw flags. The path-data service is resolved through the
 * MvvmCross container during construction, so it must be registered before any instance is built.
 * The thumbnail properties are worked out again on every read, and only the one that matches the
 * layer type returns a value.
 */
using System;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Services;
using TORMENEX.Core.Model;
using RenveLor.Core.Models;
using ScanCanvas;
using MvvmCross.Platform;
using ScanCanvas.Figure;
using RenveLor.Core.ViewModels;
using TORMENEX.Core.Command;

namespace RenveLor.Core.DisplayObjects
{
    public class MatLayerDisplayObject : MvxViewModel
    {
        /// <summary>
        /// The wrapped canvas object, which is read again by ThumbnailPath after construction.
        /// </summary>
        public IScanCanvasObject ScanCanvasObject { get; set; }

        private IPathDataService pathDataService;

        //-------------------------------------------------------------------
        // 公開プロパティ
        //-------------------------------------------------------------------

        // レイヤ種別
        public MatLayerTypes MatLayerType { get; private set; }

        // 名称
        public string Name { get; private set; }

        // カット線のパス情報
        public DrawingPath DrawingPath { get; private set; }

        // Cut属性
        public bool Cut { get; private set; }

        // Draw属性
        public bool Draw { get; private set; }

        /// <summary>
        /// Returns the group icon resource path only for groups, and null for shapes, so the view
        /// shows the icon or the drawn path but not both.
        /// </summary>
        public String ThumbnailImage
        {
            get
            {
                if (this.MatLayerType == MatLayerTypes.Group)
                {
                    return "pack://application:,,,/Resources/Image/Layer/ic_group.xaml";
                }
                return null;
            }
        }

        /// <summary>
        /// Asks the path service for the shape's outline on every read, so the result tracks the
        /// current state of the free form; groups get null.
        /// </summary>
        public DrawingPath ThumbnailPath
        {
            get
            {
                if (this.MatLayerType == MatLayerTypes.Object)
                {
                    IFreeForm freeForm = ScanCanvasObject.AsFreeForm();
                    return pathDataService.GetPathData(freeForm);
                }
                else
                {
                    return null;
                }

            }
        }

        public PropertyBindableCommand<MatLayerDisplayObject> TrashPressedAction { get; set; }

        private int bound;
        /// <summary>
        /// Starts at 1 from the constructor; each assignment raises a change notification, even
        /// when the value is unchanged.
        /// </summary>
        public int Bound
        {
            get { return this.bound; }
            set
            {
                this.bound = value;
                this.RaisePropertyChanged(() => this.Bound);
            }
        }

        //-------------------------------------------------------------------
        // コンストラクタ
        //-------------------------------------------------------------------

        public MatLayerDisplayObject(IScanCanvasObject scanCanvasObject)
        {
            this.ScanCanvasObject = scanCanvasObject;
            // Resolving here needs the IoC container to hold an IPathDataService before this
            // constructor runs.
            this.pathDataService = Mvx.Resolve<IPathDataService>();

            this.Bound = 1;

            IFreeForm freeForm = scanCanvasObject.AsFreeForm();
            IGroup group = scanCanvasObject.AsGroup();

            // Anything that is not a free form is classed as a group, and the group branch below
            // then reads its items.
            this.MatLayerType = freeForm != null ? MatLayerTypes.Object : MatLayerTypes.Group;

            // A stored name wins; otherwise the fallback label depends on the type chosen above.
            if (!String.IsNullOrEmpty(this.ScanCanvasObject.Name))
            {
                this.Name = this.ScanCanvasObject.Name;
            }
            else if (this.MatLayerType == MatLayerTypes.Group)
            {
                this.Name = "GROUP";
            }
            else
            {
                this.Name = "SHAPE";
            }

            if (this.MatLayerType == MatLayerTypes.Group)
            {
                // グループの場合は、下位がCutDrawの属性がありえるのでチェックする
                bool isCut = false;
                bool isDraw = false;

                // Only direct children are checked, and nested groups are not searched. A flag
                // becomes true if any one child has it, so a group holding one Cut shape and one
                // Draw shape ends up with both Cut and Draw true.
                foreach (var scanObj in group.Items.Items)
                {
                    IFreeForm childFreeForm = scanObj.AsFreeForm();
                    if (childFreeForm != null)
                    {
                        if (this.isCut(childFreeForm))
                        {
                            isCut = true;
                        }
                        if (this.isDraw(childFreeForm))
                        {
                            isDraw = true;
                        }
                    }
                }

                this.Cut = isCut;
                this.Draw = isDraw;

            }
            else
            {
                // For a single shape the two flags compare the same CutDraw value against
                // different members, so at most one of them is true.
                this.Cut = this.isCut(freeForm);
                this.Draw = this.isDraw(freeForm);
            }
        }

        //-------------------------------------------------------------------
        // 内部メソッド
        //-------------------------------------------------------------------

        private bool isCut(IFreeForm freeForm)
        {
            return freeForm.LineProp.CutDraw == LineProperty.CutDrawType.Cut;
        }

        private bool isDraw(IFreeForm freeForm)
        {
            return freeForm.LineProp.CutDraw == LineProperty.CutDrawType.Draw;
        }

    }
}
