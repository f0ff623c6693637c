/*
 * Shows one layer wrapper in a row of the layer list and lets the user rename it inline. Setting
 * Content subscribes to the wrapper's change event, hooks the text field's focus and editing-ended
 * events, and fills the view. After that, every change to the wrapper re-runs updateContent. That
 * method copies name, images, enabled flags and tooltip into key-value observed properties that
 * the cell's bindings read. The editing state is kept in step in both directions through
 * IsTextFieldEditing, which also writes the model's IsEditing flag. Button actions run the model's
 * commands or pop up an attribute menu.
 */
using System;
using AppKit;
using RenveLor.Core.DisplayObjects;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.CustomControl;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
    /// <summary>
    /// レイヤー一覧のセルビュー
    /// </summary>
    [Register("LayerTableCellView")]
	public class LayerTableCellView : NSTableCellView
    {
        NSMenu menuAttribute;
		/// <summary>
		/// When true, focusing the text field ends editing again on the next main-loop turn instead
		/// of leaving it open.
		/// </summary>
		public bool IsContextMenuAppearing;

		LayerDisplayObject_Mac _content;
		
		/// <summary>
		/// 編集が終了した時に呼ばれるコールバック
		/// </summary>
		public Action OnEndEditing;

		public LayerTableCellView (IntPtr handle) : base (handle)
		{
			Initialize();
		}
		[Export("initWithCoder:")]
		public LayerTableCellView (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		void Initialize() {
			menuAttribute = new NSMenu();
		}

		/// <summary>
		/// 表示するオブジェクトを設定する
		/// </summary>
		public LayerDisplayObject_Mac Content {
			get => _content;
			set {
				_content = value;
				Content.OnPropertyChanged += propertyChanged;

                // The focus callback only exists on the custom text field type; a plain
                // NSTextField never calls startEditing.
                if (TextField is TextFieldWithBecomeKeyNotificationView textField) {
					textField.OnFocused = startEditing;
                }
                TextField.EditingEnded += (o, e) => applyStringValue();
				updateContent();
			}
		}
		~LayerTableCellView() {
            if (Content != null) {
				Content.OnPropertyChanged -= propertyChanged;
			}
		}
		void propertyChanged(LayerDisplayObject_Mac obj) {
			updateContent();
		}

		/// <summary>
		/// テキストフィールドにフォーカスが当たった時、編集開始（選択状態も変更）の処理
		/// </summary>
		void startEditing() {
			// Gaining focus selects the layer and marks it as editing in the model.
			Content.OriginalObject.IsSelected = true;
			IsTextFieldEditing = true;
			if (IsContextMenuAppearing == true) {
				BeginInvokeOnMainThread(ForceEndEditing);
			}
		}

		/// <summary>
		/// テキストボックスの変更を要素名に反映する
		/// </summary>
		void applyStringValue() {
			// Commits the typed text as the layer name, then clears the editing flag and notifies
			// the listener.
			Content.OriginalObject.Name = TextField.StringValue;

			// 編集終了
			IsTextFieldEditing = false;
			OnEndEditing?.Invoke();
		}

        public void ForceEndEditing() {
			// Does nothing unless the cell is editing, so repeated calls are harmless.
			if (IsTextFieldEditing == true) {
				IsTextFieldEditing = false;
				OnEndEditing?.Invoke();
				Window?.EndEditingFor(TextField);
			}
		}
		/// <summary>
		/// オブジェクトの現在の情報を表示に反映する
		/// </summary>
		void updateContent() {
            // The thumbnail is rebuilt only when the model asks for it; GROUP layers also hide the
            // thumbnail canvas.
            if (Content.OriginalObject.ShouldUpdateThumbnail == true) {
				ThumbnailImage = Content.ThumbnailImage;
				HiddenCanvasForThumbnail = Content.OriginalObject.LayerType == LayerTypes.GROUP;
			}

			// 編集状態
			if (IsTextFieldEditing != Content.OriginalObject.IsEditing) {
                if (IsTextFieldEditing) {
					Window?.EndEditingFor(TextField);
					TextField.StringValue = Content.OriginalObject.Name;
                } else {
					TextField.BecomeFirstResponder();
				}
				IsTextFieldEditing = Content.OriginalObject.IsEditing;
			} else {
				TextField.StringValue = Content.OriginalObject.Name;
			}

			// Button enabled states follow the model commands' CanExecute.
			EnabledVisibility = Content.OriginalObject.VisibilityButtonCommand.CanExecute();
			EnabledLock = Content.OriginalObject.LockButtonCommand.CanExecute();
			
			CutDrawImage = Content.CutDrawImage;
			VisibilityImage = Content.VisibilityImage;
			LockImage = Content.LockImage;
			CutDrawTooltip = Content.OriginalObject.CutDrawTooltip;
		}

		string cutDrawTooltip;
		[Export("ToolTipCutDraw")]
		public string CutDrawTooltip {
			get => cutDrawTooltip;
			set {
				WillChangeValue("ToolTipCutDraw");
				cutDrawTooltip = value;
				DidChangeValue("ToolTipCutDraw");
			}
		}
		[Export("CutDrawVisible")]
		public bool CutDrawVisible => CutDrawImage == null;
		[Export("ToolTipLock")]
		public string ToolTipLock => RenveLor.Resources.Strings.Resources.TEXT_TOGGLE_LOCK;
		[Export("ToolTipShow")]
		public string ToolTipShow => RenveLor.Resources.Strings.Resources.TEXT_TOGGLE_VISIBILITY;

		NSImage cutDrawImage;
		[Export("CutDrawImage")]
		public NSImage CutDrawImage {
			get => cutDrawImage;
            set {
				WillChangeValue("CutDrawImage");
				WillChangeValue("CutDrawVisible");
				cutDrawImage = value;
				DidChangeValue("CutDrawImage");
				DidChangeValue("CutDrawVisible");
			}
        }

		NSImage thumbnailImage;
		[Export("ThumbnailImage")]
		public NSImage ThumbnailImage {
			get => thumbnailImage;
			set {
				WillChangeValue("ThumbnailImage");
				thumbnailImage = value;
				DidChangeValue("ThumbnailImage");
			}
        }

		NSImage visibilityImage;
		[Export("VisibilityImage")]
		public NSImage VisibilityImage {
			get => visibilityImage;
			set {
				WillChangeValue("VisibilityImage");
				visibilityImage = value;
				DidChangeValue("VisibilityImage");
			}
		}

		NSImage lockImage;
		[Export("LockImage")]
		public NSImage LockImage {
			get => lockImage;
			set {
				WillChangeValue("LockImage");
				lockImage = value;
				DidChangeValue("LockImage");
			}
		}

		bool enabledVisibility;
		[Export("EnabledVisibility")]
		public bool EnabledVisibility {
			get => enabledVisibility;
			set {
				WillChangeValue("EnabledVisibility");
				enabledVisibility = value;
				DidChangeValue("EnabledVisibility");
			}
		}

		bool enabledLock;
		[Export("EnabledLock")]
		public bool EnabledLock {
			get => enabledLock;
			set {
				WillChangeValue("EnabledLock");
				enabledLock = value;
				DidChangeValue("EnabledLock");
			}
		}

		bool hiddenCanvasForThumbnail;
		[Export("HiddenCanvasForThumbnail")]
		public bool HiddenCanvasForThumbnail {
			get => hiddenCanvasForThumbnail;
			set {
				WillChangeValue("HiddenCanvasForThumbnail");
				hiddenCanvasForThumbnail = value;
				DidChangeValue("HiddenCanvasForThumbnail");
			}
		}
		
		/// <summary>
		/// 属性ボタンを押されたときのアクション
		/// </summary>
		[Export("OnClickButtonAttribute")]
		public void OnClickButtonAttribute() {
			// The menu is rebuilt from the model's items each time, so it reflects the current
			// state.
			menuAttribute.RemoveAllItems();

			// メニューを生成する
			CommonUtil.MakeMenuListFromList(Content.OriginalObject.AttributeContextMenuItemCollection, menuAttribute, Content.OriginalObject);

			//メニューをマウスのクリックした座標に合わせて表示する
			var location = NSEvent.CurrentMouseLocation;
			// With a null view, the location is read in screen coordinates, which matches
			// CurrentMouseLocation.
			menuAttribute.PopUpMenu(null, location, null);
		}

		/// <summary>
		/// 表示ボタンを押されたときのアクション
		/// </summary>
		[Export("OnClickVisibility")]
		public void OnClickVisibility() {
			Content.OriginalObject.VisibilityButtonCommand.Execute();
		}

		/// <summary>
		/// ロックボタンを押されたときのアクション
		/// </summary>
		[Export("OnClickLock")]
		public void OnClickLock() {
			Content.OriginalObject.LockButtonCommand.Execute();
		}

		bool isTextFieldEditing;
		/// <summary>
		/// Setting this also writes the model's IsEditing flag, so Content must be set first.
		/// </summary>
		public bool IsTextFieldEditing {
			get => isTextFieldEditing;
			set {
				isTextFieldEditing = value;
				Content.OriginalObject.IsEditing = value;
			}
		}
	}
}
