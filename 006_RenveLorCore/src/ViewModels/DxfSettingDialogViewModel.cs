/*
 * Backs the DXF setting dialog, where the user picks a unit and a ratio Numer/Denom. Unit, Numer
 * and Denom read and write straight through to the shared DxfSettingManager instance, so edits
 * persist between dialogs and are kept even when Cancel is pressed. Pressing OK converts the ratio
 * into Scale and dismisses the dialog.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TORMENEX.Core.DisplayObject;

using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;

using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;

using RenveLor.Core.Services;
using RenveLor.Core.Utils;

namespace RenveLor.Core.ViewModels
{
	public class DxfSettingDialogViewModel : BaseDialogViewModel
	{
        private IBaseDialogService dialogService;
        private IGoogleAnalyticsService gaService;

        private List<BaseDialogButton> commonButtonList;

		public DxfSettingDialogViewModel(IBaseDialogService service)
			: base()
		{
            this.dialogService = service;
            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();

            this.UnitDisplayCollection = new UnitDisplayObjectCreator().CreatePropertyObservableCollection();

            // Scale stays 0 unless OK is pressed, which lets the caller tell a cancelled dialog
            // from a confirmed one.
            Scale = 0;

            createFooterButtons();
		}

        public ObservableCollection<PropertyDisplayObject<Unit>> UnitDisplayCollection { get; private set; }

        public PropertyDisplayObject<Unit> SelectedUnit
        {
            get { return UnitDisplayCollection.GetDisplayObject(DxfUnit); }
            // Assigning null throws a NullReferenceException, because ModelValue is read without a
            // check.
            set { DxfUnit = value.ModelValue; }
        }

        public Unit DxfUnit
        {
            get { return DxfSettingManager.Instance.Unit; }
            set { DxfSettingManager.Instance.Unit = value; }
        }

        public double Numer
        {
            get { return DxfSettingManager.Instance.Numer; }
            set { DxfSettingManager.Instance.Numer = value; }
        }

        public double Denom
        {
            get { return DxfSettingManager.Instance.Denom; }
            set { DxfSettingManager.Instance.Denom = value; }
        }

        /// <summary>
        /// These bounds are exposed for binding only, and nothing in this class clamps Numer, Denom
        /// or Scale to them.
        /// </summary>
        public double DxfScaleMinValue
        {
            get { return 0.1; }
        }

        public double DxfScaleMaxValue
        {
            get { return 10000; }
        }

        public double Scale
        {
            get;
            private set;
        }

        public override List<BaseDialogButton> CommonButtonList
        {
            get
            {
                return this.commonButtonList;
            }
        }

        private void createFooterButtons()
        {
            this.commonButtonList = new List<BaseDialogButton>
            {
                new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_OK, 
                    ()=>{ 
                        // For example, Numer 1 and Denom 4 pass 0.25 in the chosen unit to ToMM.
                        // Because these are doubles, a Denom of 0 gives infinity, or NaN when
                        // Numer is also 0.
                        this.Scale = UnitConverter.ToMM(this.Numer / this.Denom, this.DxfUnit); 
                        this.dialogService.Dismiss (); 
                    },
                    BaseDialogButton.BaseDialogButtonStyleKind.Positive, true),

                new BaseDialogButton(Resources.Strings.Resources.BUTTON_TITLE_CANCEL, this.dialogService.Dismiss,
                    BaseDialogButton.BaseDialogButtonStyleKind.Normal, true),
            };
        }
    }
}
