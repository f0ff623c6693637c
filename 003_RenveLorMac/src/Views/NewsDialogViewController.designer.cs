using System;
using System.Web;

using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Resources.Strings;

using Foundation;
using WebKit;
using AppKit;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register ("NewsDialogViewController")]
	public partial class NewsDialogViewController : WebViewDialogViewController
	{
        #region Constructors
		public NewsDialogViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public NewsDialogViewController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        public NewsDialogViewController() : base("NewsDialogView")
        {
            Initialize();
        }

        public NewsDialogViewController(NewsDialogViewModel vm) : base("NewsDialogView")
        {
            this.ViewModel = vm;

            Initialize();
        }


        private void Initialize()
        {
        }

        #endregion

        #region NewsDialogViewModelの取得

        /// <summary>
        /// NewsDialogViewModelの取得(Generic対応)
        /// </summary>
        public new NewsDialogViewModel ViewModel
        {
            get { return (NewsDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override WKWebView WebView
        {
            get
            {
                return this.webView;
            }
        }
        #endregion

        #region Lifecycle

        public override string Title
        {
            get
            {
                return Resources.TITLE_NEWS;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.checkBox.Title = Resources.LABEL_DO_NOT_ASK_AGAIN;

            this.View.DidMoveToWindow += delegate
            {
                this.View.Window.WillClose += delegate
                {
                    ViewModel.ClosingWindowCommand.Execute();
                };

            };

            NSUrlRequest req = new NSUrlRequest(new NSUrl(ViewModel.NewsUrl));

            this.WebView.UIDelegate = new WebViewUIDelegate();
            this.WebView.CustomUserAgent = ViewModel.UserAgentValue;
                        
            webView.LoadRequest(req);

        }        
        #endregion   

        #region Binding variable

        [Export("IsChecked")]
        public bool IsChecked
        {
            get
            {
                return ViewModel.NextNotDisplay;
            }
            set
            {
                ViewModel.NextNotDisplay = value;
            }
        }

        [Export("TitleOk")]
        public string TitleOk
        {
            get
            {
                return Resources.BUTTON_TITLE_OK;
            }

        }
        #endregion

        #region Outlets

        [Outlet]
        NSButton checkBox { get; set; }

        [Outlet]
        WKWebView webView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }

            if (checkBox != null)
            {
                checkBox.Dispose();
                checkBox = null;
            }
        }

        #endregion
    }

}
