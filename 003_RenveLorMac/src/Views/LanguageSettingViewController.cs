/*
 * Drives the language setting dialog. It fills the table's array controller with each language's
 * display name and preselects the row for the current language. OK stores the chosen row's
 * language before it executes the shared button command, while Cancel only executes that command.
 * View and ViewModel are typed casts over the base-class properties.
 */
using System;
using AppKit;
using Foundation;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;
using RenveLor.Core.Models;
using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.Services;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    public partial class LanguageSettingViewController : ViewControllerBase
    {
        #region Constructors

        public LanguageSettingViewController(IntPtr handle) : base(handle) => this.Initialize();

        [Export("initWithCoder:")]
        public LanguageSettingViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        /// <summary>
        /// Constructor for creating <see cref="LanguageSettingViewController"/>.
        /// </summary>
        public LanguageSettingViewController() : base(nameof(LanguageSettingView), NSBundle.MainBundle) => this.Initialize();

        private void Initialize()
        {
        }
        #endregion
        #region Methods

        /// <summary>
        /// InitializeViews method implementation.
        /// </summary>
        protected override void InitializeViews()
        {
            // Button titles come from the common button list, indexed by the BaseDialogButton enum
            // value.
            buttonOK.Title = ViewModel.CommonButtonList[(int)BaseDialogButton.Ok].BaseDialogButtonTitle;
            buttonCancel.Title = ViewModel.CommonButtonList[(int)BaseDialogButton.Cancel].BaseDialogButtonTitle;

            buttonOK.Activated += (sender, e) =>
            {
                // Table rows match LanguageSettingCollection one to one, because the loop below
                // fills the array controller in collection order.
                ViewModel.SelectedLanguage = ViewModel.LanguageSettingCollection[(int)tableLanguage.SelectedRow];
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)BaseDialogButton.Ok]);
            };
            buttonCancel.Activated += (sender, e) =>
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)BaseDialogButton.Cancel]);
            };
            var index = 0;
            var selectIndex = 0;
            foreach (var item in ViewModel.LanguageSettingCollection)
            {
                // Languages are matched by ModelValue, not by instance. If several items match,
                // the last one wins; if none match, row 0 stays selected.
                if(ViewModel.SelectedLanguage.ModelValue == item.ModelValue)
                {
                    selectIndex = index;
                }
                tableArray.AddObject(new NSString(item.DisplayName));
                index++;
            }
            tableLanguage.SelectRow(selectIndex, true);
        }

        /// <summary>
        /// SetBindings method implementation.
        /// </summary>
        protected override void SetBindings()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// <see cref="LanguageSettingView"/> instance.
        /// </summary>
        public new LanguageSettingView View
        {
            get
            {
                return (LanguageSettingView)base.View;
            }
        }

        /// <summary>
        /// <see cref="LanguageSettingDialogViewModel"/> instance
        /// </summary>
        public new LanguageSettingDialogViewModel ViewModel
        {
            // Casting the base ViewModel throws InvalidCastException if a different view model
            // type was assigned.
            get { return (LanguageSettingDialogViewModel)base.ViewModel; }
            set
            {
                base.ViewModel = value;
            }
        }

        /// <summary>
        /// Gets the Title of the current <see cref="LanguageSettingViewController"/>.
        /// </summary>
        public override string Title
        {
            get { return Resources.TITLE_LANGUAGE_SETTING; }
        }
        #endregion
    }
}
