using System;
using System.ComponentModel;
using System.Web;

using Foundation;
using AppKit;
using WebKit;
using MvvmCross.Core.ViewModels;

using RenveLor.Mac.Views.Base;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register ("RhinestoneCountDialogViewController")]
	public partial class RhinestoneCountDialogViewController : ViewControllerBase
	{
		#region Constructors
		public RhinestoneCountDialogViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public RhinestoneCountDialogViewController (NSCoder coder) : base (coder)
		{
            Initialize();
        }

        public RhinestoneCountDialogViewController () : base ("RhinestoneCountDialogView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        #endregion

        #region View Initialize

        protected override void InitializeViews()
        {
            buttonOK.Title = ViewModel.CommonButtonList[0].BaseDialogButtonTitle;

            buttonOK.Activated += (object sender, EventArgs e) =>
            {
                ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[0]);
            };
        }

        protected override void SetBindings()
        {
            //  ListView

            tableViewRhinestoneCount.DataSource = new RhinestoneCountDataSource(ViewModel);
        }

        #endregion

        #region Lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }
        
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();         

            ViewModel_PropertyChanged(null, null);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;   
        }

        public override void ViewWillDisappear()
        {
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

            base.ViewWillDisappear();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) 
        {
            this.WillChangeValue("ExistRhinestone");
            this.DidChangeValue("ExistRhinestone");

            this.WillChangeValue("TotalCount");
            this.DidChangeValue("TotalCount");

            tableViewRhinestoneCount.ReloadData();

            var tableHeight = 29 * ViewModel.RhinestoneCountCollection.Count + 1;

            if(tableHeight > 290)
            {
                tableHeight = 290;
            }

            tableViewHeightConstraint.Constant = tableHeight;
        }
        #endregion

        #region Binding variable
        [Export("TotalCount")]
        public int TotalCount
        {
            get
            {
                return ViewModel.TotalCount;
            }
        }

        [Export("ExistRhinestone")]
        public bool ExistRhinestone
        {
            get 
            {
                return ViewModel.ExistRhinestone;
            }
        }

        [Export("LabelRhinestoneCountDetail")]
        public string LabelRhinestoneCountDetail
        {
            get
            {
                return Resources.LABEL_RHINESTONE_COUNT_DETAIL;
            }
        }

        [Export("TitleRhinestoneCountTotal")]
        public string TitleRhinestoneCountTotal
        {
            get
            {
                return Resources.TITLE_RHINESTONE_COUNT_TOTAL;
            } 
        }
        #endregion

        public new RhinestoneCountDialogView View
		{
			get { return (RhinestoneCountDialogView)base.View; }
		}

        public new RhinestoneCountDialogViewModel ViewModel
        {
            get { return (RhinestoneCountDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title
        {
            get 
            { 
                return Resources.TITLE_RHINESTONE_COUNT;
            }
        }

        #region Outlets

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSLayoutConstraint tableViewHeightConstraint { get; set; }

        [Outlet]
        NSTableView tableViewRhinestoneCount { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (buttonOK != null)
            {
                buttonOK.Dispose();
                buttonOK = null;
            }

            if (tableViewHeightConstraint != null)
            {
                tableViewHeightConstraint.Dispose();
                tableViewHeightConstraint = null;
            }

            if (tableViewRhinestoneCount != null)
            {
                tableViewRhinestoneCount.Dispose();
                tableViewRhinestoneCount = null;
            }
        }

        #endregion
    }
}
