/*
 * Drives an image-trace dialog. The source image can be a local file, scanned data, or an image
 * shape already on the canvas. The user picks a trace mode, colour count, smoothing level and EIT
 * drawing options, and the trace is previewed on an owned ImageTraceCanvasViewModel. Every setting
 * that changes the result ends in PreviewImageTrace, which sends the current values to that canvas
 * and turns error results into analytics events and message dialogs. Each constructor must run
 * initCommonSetting first, because the trace canvas is built from the collections and selected
 * values it fills. On OK the trace is run for real and the traced shapes are drawn, positioned and
 * grouped on the main canvas.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using ScanCanvas;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Structures;
using ScanCanvas.Messages;
using ScanCanvas.Group;
using ScanCanvas.Geometry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TORMENEX.Core.Command;
using Tuple = System.Tuple;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;
    using ImageTraceManager = RenveLor.Core.Models.ImageTraceManager;
	/// <summary>
	/// One instance serves one dialog session. It owns its ImageTraceCanvasViewModel and the
	/// message receiver bound to it, and releases both, with their event handlers, in Dispose.
	/// </summary>
	public class ImageTraceDialogViewModel : BaseDialogViewModel, IDisposable
	{
		///
		/// <summary>
		/// 親ダイアログ閉じるかどうか
		/// falseの場合 : このダイアログのみを閉じる.(ImageTraceDialogViewModelがある場合)
		/// trueの場合  : 親ダイアログとこのダイアログをともに閉じる.(ImageTraceDialogViewModel, CanvasPropertyDialogViewModelまたはTemplatePropertyDialogViewModelある場合) 
		/// </summary>
		public bool IsCloseParentDialog;

		/// ImageTraceオプション 変更チェックフラグ
		private bool IsChangeEitToNIT = false;

		/// ImageTraceオプション EIT DLL異常
		private bool IsEitDllError = false;

		/// ImageTraceオプション 変更チェックフラグ
		private bool IsChangeFlag = false;

		/// <summary>
		/// Starts true, so the traced image is pasted as a background by default. The IMAGE_DATA
		/// constructor turns it off and disables the option, because there the existing canvas
		/// image takes the background role.
		/// </summary>
		private bool shouldPasteBackgroundImage = true;

		#region service

		/// <summary>
		/// メッセージダイアログ
		/// </summary>
		private IMessageDialogService messageDialogService;

		/// <summary>
		/// ダイアログ操作
		/// </summary>
		private IBaseDialogService baseDialogService;

		#endregion // service

		#region properties

		/// <summary>
		/// The main canvas that receives the final result. OKButtonProc and its helpers read its
		/// CanvasManager, layer tree and selection.
		/// </summary>
		private CanvasViewModel canvasViewModel;

		/// <Summary>
		/// 選択された画像の背景を取り除くかどうか
		/// </Summary>
		private bool shouldIncludeBackground;

		/// <summary>
		/// Changing this re-runs the preview straight away, because whether the background is kept
		/// changes the traced output.
		/// </summary>
		public bool ShouldIncludeBackground
		{
			// Returns the backing field as stored; nothing else is derived here.
			get { return this.shouldIncludeBackground; }
			// Skips equal values, so assigning the same bool raises no change and starts no
			// preview.
			set
			{
				if (shouldIncludeBackground != value)
				{
					shouldIncludeBackground = value;
					RaisePropertyChanged(() => ShouldIncludeBackground);

					// Runs after RaisePropertyChanged, so the view already shows the new state
					// while the trace recomputes.
					this.PreviewImageTrace();
				}
			}
		}

		/// <Summary>
		/// トレース結果を貼り付けるかどうか
		/// </Summary>
		public bool ShouldPasteBackgroundImage
		{
			// Only read on OK; changing it triggers no preview.
			get { return this.shouldPasteBackgroundImage; }
			// Only notifies the view. The choice is applied in OKButtonProc and reported by
			// trackImageTraceEvent.
			set
			{
				// The equality guard keeps repeated bindings from raising redundant change
				// notifications.
				if (shouldPasteBackgroundImage != value)
				{
					shouldPasteBackgroundImage = value;
					// No preview follows, because pasting the background does not alter the traced
					// shapes.
					RaisePropertyChanged(() => ShouldPasteBackgroundImage);
				}
			}
		}

		/// <Summary>
		/// 画面に背景に使う貼付け用画像が表示されるか否か
		/// </Summary>
		public bool PasteBackgroundImageEnabled { get; private set; } = true;

		/// <Summary>
		/// 外周線が有効か
		/// 	</Summary>
		public bool TraceOutsideEdgeEnabled
		{
			// Mirrors ShouldEnableForEIT, so the outer-edge option is usable only while
			// VisibleChecked is false.
			get { return this.ShouldEnableForEIT; }
		}

		/// <Summary>
		/// 背景削除チェックボックス有効無効フラグ
		/// </Summary>
		public bool CheckBoxIncludeBackgroundIsEnable
		{
			// Compares the selected display object with COLOR_OPTION through Equals. The view
			// re-reads this after every trace-type change, since setters raise it explicitly.
			get { return SelectedTraceType.Equals(ImageTraceManager.TraceProcType.COLOR_OPTION); }
		}

		/// <Summary>
		/// 外周線だけトレースする
		/// </Summary>
		private bool traceOutsideEdge;

		/// <summary>
		/// While in EIT mode, toggling this previews again, because the outer-edge setting affects
		/// only the EIT trace.
		/// </summary>
		public bool TraceOutsideEdge
		{
			get { return traceOutsideEdge; }
			set
			{
				if (traceOutsideEdge != value)
				{
					traceOutsideEdge = value;
					RaisePropertyChanged(() => TraceOutsideEdge);

					// The IsChangeEitToNIT guard blocks a preview while the trace-type setter is
					// resetting this value on the way out of EIT. It also blocks one when
					// initCommonSetting sets it before the trace canvas exists, since the default
					// mode there is OUTLINE.
					if (SelectedTraceType.Equals(ImageTraceManager.TraceProcType.EIT_OPTION) && IsChangeEitToNIT == false)
					{
						// IsChangeEitToNIT is false here, so this is a plain preview without the
						// mode-change flag.
						this.PreviewImageTrace(IsChangeEitToNIT);
					}
				}
			}
		}

		/// <Summary>
		/// 切り取りチェック
		/// </Summary>
		private bool cropChecked;

		/// <summary>
		/// Only stores and notifies; nothing in this view model reacts to its value.
		/// </summary>
		public bool CropChecked
		{
			get { return this.cropChecked; }
			set
			{
				if (cropChecked != value)
				{
					this.cropChecked = value;
					RaisePropertyChanged(() => CropChecked);
				}
			}
		}

		/// <Summary>
		/// 追加チェック
		/// </Summary>
		private bool addDrawChecked;

		/// <summary>
		/// Reset to false whenever the image or trace mode changes, alongside DeleteDrawChecked =
		/// true.
		/// </summary>
		public bool AddDrawChecked
		{
			get { return this.addDrawChecked; }
			set
			{
				if (addDrawChecked != value)
				{
					this.addDrawChecked = value;
					RaisePropertyChanged(() => AddDrawChecked);
				}
			}
		}

		/// <Summary>
		/// 削除チェック
		/// </Summary>
		private bool deleteDrawChecked;

		/// <summary>
		/// Defaults to true, and is restored to true by initCommonSetting, the file-select command
		/// and the trace-type change.
		/// </summary>
		public bool DeleteDrawChecked
		{
			get { return this.deleteDrawChecked; }
			set
			{
				if (deleteDrawChecked != value)
				{
					this.deleteDrawChecked = value;
					RaisePropertyChanged(() => DeleteDrawChecked);
				}
			}
		}

		/// <Summary>
		/// 消しゴムチェック
		/// </Summary>
		private bool eraserChecked;

		/// <summary>
		/// Reset to false together with the other drawing-tool flags on mode or image changes.
		/// </summary>
		public bool EraserChecked
		{
			get { return this.eraserChecked; }
			set
			{
				if (eraserChecked != value)
				{
					this.eraserChecked = value;
					RaisePropertyChanged(() => EraserChecked);
				}
			}
		}

		/// <Summary>
		/// 表示チェック
		/// </Summary>
		private bool visibleChecked;

		/// <summary>
		/// When true, the ink canvas is hidden and the EIT editing commands are disabled through
		/// ShouldEnableForEIT.
		/// </summary>
		public bool VisibleChecked
		{
			get { return this.visibleChecked; }
			set
			{
				if (visibleChecked != value)
				{
					this.visibleChecked = value;
					// The mapping is inverted: checked means hidden, unchecked means visible.
					if (visibleChecked == true)
					{
						// ImageTraceCanvasViewModel must already exist here. initCommonSetting
						// avoids reaching this call because it assigns false, which equals the
						// field default, so the equality guard returns early.
						ImageTraceCanvasViewModel.HiddenInkCanvas();
					}
					else
					{
						ImageTraceCanvasViewModel.VisibleInkCanvas();
					}

					RaisePropertyChanged(() => VisibleChecked);
					// The edit commands' CanExecute depends on ShouldEnableForEIT, which reads
					// this flag, so each is asked to re-query.
					AddDrawCommand.RaiseCanExecuteChanged();
					DeleteDrawCommand.RaiseCanExecuteChanged();
					EraserCommand.RaiseCanExecuteChanged();
					AllClearCommand.RaiseCanExecuteChanged();
					// TraceOutsideEdgeEnabled is also derived from this flag, so the view must
					// re-read it.
					RaisePropertyChanged(() => TraceOutsideEdgeEnabled);
				}
			}
		}

		/// <summary>
		/// Filled once in initCommonSetting with LOW, MEDIUM and HIGH, in that order. Index 0 is
		/// therefore LOW, the value used for resets.
		/// </summary>
		public ObservableCollection<PropertyDisplayObject<ImageTraceManager.SmoothingLevel>> SmoothingLevelCollection { get; private set; }

		/// <summary>
		/// 選択したトレースの細かさ
		/// </summary>
		private PropertyDisplayObject<ImageTraceManager.SmoothingLevel> selectedSmoothingLevel;

		/// <summary>
		/// Compares by reference because the items are display objects from
		/// SmoothingLevelCollection.
		/// </summary>
		public PropertyDisplayObject<ImageTraceManager.SmoothingLevel> SelectedSmoothingLevel
		{
			get
			{
				return this.selectedSmoothingLevel;
			}
			set
			{
				// Selecting the same object again does nothing.
				if (!ReferenceEquals(this.selectedSmoothingLevel, value))
				{
					this.selectedSmoothingLevel = value;
					// The setter raises no property change itself. Code that writes the field
					// directly, as the trace-type reset does, raises SelectedSmoothingLevel on its
					// own.
					PreviewImageTrace();
				}
			}
		}

		/// <summary>
		/// Holds OUTLINE and COLOR, plus EIT only when the support service and CanvasAccessUtil
		/// both allow it, so its count is either two or three.
		/// </summary>
		public ObservableCollection<PropertyDisplayObject<ImageTraceManager.TraceProcType>> TraceTypeCollection { get; private set; }

		/// <summary>
		/// 選択したトレース処理モード
		/// </summary>
		private PropertyDisplayObject<ImageTraceManager.TraceProcType> selectedTraceType;

		/// <summary>
		/// This setter only records the change and resets options. The follow-up preview happens in
		/// TracingOptionsSelectedCommand, which acts only while IsChangeFlag is set.
		/// </summary>
		public PropertyDisplayObject<ImageTraceManager.TraceProcType> SelectedTraceType
		{
			get
			{
				return this.selectedTraceType;
			}
			set
			{
				// Reference comparison against items of TraceTypeCollection.
				if (!ReferenceEquals(this.selectedTraceType, value))
				{
					// Consumed and cleared by TracingOptionsSelectedCommand. A selection change
					// without that command leaves the preview untouched.
					IsChangeFlag = true;
					IsCloseParentDialog = false;

					// Reads the old value before the assignment below, so this branch runs when
					// leaving EIT mode, not when entering it.
					if (this.selectedTraceType.ModelValue == ImageTraceManager.TraceProcType.EIT_OPTION)
					{
						// Must be set before TraceOutsideEdge below, so that setter's guard skips
						// its own preview. The same flag is later passed to PreviewImageTrace as
						// changeTraceMode.
						IsChangeEitToNIT = true;
						TraceOutsideEdge = true;
						AddDrawChecked = false;
						DeleteDrawChecked = true;
						EraserChecked = false;
						// If the ink canvas was hidden, this shows it again and refreshes the edit
						// commands' CanExecute.
						VisibleChecked = false;
						// Assigns the field directly, bypassing the setter's preview, and returns
						// smoothing to LOW. The two raises after it update the view.
						this.selectedSmoothingLevel = this.SmoothingLevelCollection[0];
						RaisePropertyChanged(() => SelectedSmoothingLevel);
						RaisePropertyChanged(() => TraceOutsideEdgeEnabled);
					}
					else
					{
						IsChangeEitToNIT = false;
					}

					// The new mode is stored only after the EIT reset, so the reset's setters
					// still see the old mode.
					this.selectedTraceType = value;
					RaisePropertyChanged(() => SelectedTraceType);
					RaisePropertyChanged(() => CheckBoxIncludeBackgroundIsEnable);
					RaisePropertyChanged(() => IsNormalSelected);
					RaisePropertyChanged(() => IsEitSelected);
				}
			}
		}

		private PropertyBindableCommand<PropertyDisplayObject<ImageTraceManager.TraceProcType>> tracingOptionsSelectedCommand;

		/// <summary>
		/// Runs after a trace-type selection. It previews the new mode, and if the EIT engine
		/// failed, it falls back to the first mode and previews again.
		/// </summary>
		public PropertyBindableCommand<PropertyDisplayObject<ImageTraceManager.TraceProcType>> TracingOptionsSelectedCommand
		{
			get
			{
				return this.tracingOptionsSelectedCommand
					?? (this.tracingOptionsSelectedCommand =
						new PropertyBindableCommand<PropertyDisplayObject<ImageTraceManager.TraceProcType>>(selectedItem =>
						{
							// Only acts after the SelectedTraceType setter has flagged a real
							// change, so repeated command firings do nothing.
							if (IsChangeFlag == true)
							{
								RaisePropertyChanged(() => CheckBoxIncludeBackgroundIsEnable);
								// This preview sets IsEitDllError when it returns
								// E006_PREVIEW_PROC_FAILED_EIT, which the check below reads.
								this.PreviewImageTrace(IsChangeEitToNIT);
								if (IsEitDllError == true)
								{
									AddDrawChecked = false;
									DeleteDrawChecked = true;
									EraserChecked = false;
									VisibleChecked = false;
									this.selectedSmoothingLevel = this.SmoothingLevelCollection[0];
									// Writes the field directly, skipping the setter's EIT reset
									// and IsChangeFlag logic. The first entry is OUTLINE, from the
									// order built in initCommonSetting.
									this.selectedTraceType = this.TraceTypeCollection[0];
									// Reloads the source image into the trace canvas before
									// previewing again in the fallback mode: scanned data for
									// SCANNED_DATA, otherwise ImageFilePath.
									if (sourceDataType == ImageTraceSourceDataType.SCANNED_DATA)
									{
										ImageTraceCanvasViewModel.UpdateImage(scanImageData);
									}
									else
									{
										ImageTraceCanvasViewModel.UpdateImage(this.ImageFilePath);
									}
									RaisePropertyChanged(() => CheckBoxIncludeBackgroundIsEnable);
									RaisePropertyChanged(() => SelectedTraceType);
									this.PreviewImageTrace();
									// Cleared only after the fallback preview. A failure during
									// that preview would set it again.
									IsEitDllError = false;
								}
								RaisePropertyChanged(() => IsNormalSelected);
								RaisePropertyChanged(() => IsEitSelected);
								// Cleared so the next command firing waits for another real
								// selection change.
								IsChangeFlag = false;
								// The ink canvas is shown only in EIT mode, where the drawing
								// tools apply.
								if (IsEitSelected == true)
								{
									ImageTraceCanvasViewModel.VisibleInkCanvas();
								}
								else 
								{
									ImageTraceCanvasViewModel.HiddenInkCanvas();
								}
							}
						}));
			}
		}

		/// <Summary>
		/// 選択した色数
		/// </Summary>
		private double selectedColorCount;

		/// <summary>
		/// Stored as a whole number. The view reads the allowed range from ColorCountMinValue and
		/// ColorCountMaxValue, 2 to 20.
		/// </summary>
		public double SelectedColorCount
		{
			get
			{
				return this.selectedColorCount;
			}
			set
			{
				// The comparison uses the raw value, so an input that rounds back to the current
				// count still notifies and previews.
				if (selectedColorCount != value)
				{
					// Ties round away from zero, so 4.5 becomes 5 and 3.5 becomes 4, unlike the
					// default banker's rounding.
					double rounded = Math.Round(value, MidpointRounding.AwayFromZero);
					selectedColorCount = rounded;
					RaisePropertyChanged(() => SelectedColorCount);
					this.PreviewImageTrace();
				}
			}
		}

		/// <Summary>
		/// 画像ファイルのパス
		/// </Summary>
		private string imageFilePath;

		/// <summary>
		/// Empty for scanned and canvas-image sources. FileSelectButtonCommand replaces it when a
		/// new file is picked.
		/// </summary>
		public string ImageFilePath
		{
			get
			{
				return this.imageFilePath;
			}
			set
			{
				if (this.imageFilePath != value)
				{
					this.imageFilePath = value;
					// Raises ImageFileName rather than ImageFilePath, because the view shows the
					// derived name.
					RaisePropertyChanged(() => ImageFileName);
				}
			}
		}

		/// <Summary>
		/// 元になった読み取りデータ
		/// <Summary>
		private ScanData scanImageData;

		/// <Summary>
		/// 上記ファイルの名称を返す
		/// </Summary>
		public string ImageFileName
		{
			get
			{
				// The label depends on the source kind, not only on the path.
				switch (this.sourceDataType)
				{
					case ImageTraceSourceDataType.LOCAL_FILE:
						// Keeps only the last path segment, so a path ending in "images\cat.png"
						// shows "cat.png".
						return Path.GetFileName(this.imageFilePath);

					case ImageTraceSourceDataType.SCANNED_DATA:
						return Resources.LABEL_SCANNED_DATA_FILE_NAME;

					case ImageTraceSourceDataType.IMAGE_DATA:
						// For a canvas image, the shape's own Name is shown.
						return this.imageFreeForm.Name;
				}

				// Falls back to an empty string for any source kind without a case above.
				return "";
			}
		}

		/// <Summary>
		/// 元データとして登録されている図形
		/// <Summary>
		private IFreeForm imageFreeForm;

		/// <summary>
		/// Set by each constructor and by FileSelectButtonCommand. It decides the file name shown,
		/// whether file selection is allowed, and how OK positions the result.
		/// </summary>
		private ImageTraceSourceDataType sourceDataType;

		/// <summary>
		/// Created in each constructor once initCommonSetting has fixed the defaults. The preview,
		/// crop, drawing tools, zoom and final trace all go through it.
		/// </summary>
		public ImageTraceCanvasViewModel ImageTraceCanvasViewModel
		{
			get;
			private set;
		}

		// メッセージ受信
		private Core.CanvasDrawMessages.CanvasDrawMessageReceiver canvasDrawMessageReceiver;

		/// <Summary>
		/// 破棄
		/// </Summary>
		public void Dispose()
		{
			// Unhooks the two handlers added in the constructors before the trace canvas itself is
			// disposed.
			ImageTraceCanvasViewModel.OnManagerInitialized -= ImageTraceCanvasViewModel_OnManagerInitialized;
			ImageTraceCanvasViewModel.OnCreateDrawData -= ImageTraceCanvasViewModel_OnCreateDrawData;
			// The receiver is created in ImageTraceCanvasViewModel_OnManagerInitialized, not in a
			// constructor.
			canvasDrawMessageReceiver.Dispose();
			ImageTraceCanvasViewModel.Dispose();
		}

		#endregion // properties

		#region constructor

		/// <summary>
		/// ローカルファイルを元データとする
		/// </summary>
		public ImageTraceDialogViewModel(IBaseDialogService baseDialogService, string imageFilePath, CanvasViewModel canvasViewModel)
		{
			// Must come first: it creates the collections and selected values that the trace
			// canvas constructor reads.
			initCommonSetting(baseDialogService, canvasViewModel);
			sourceDataType = ImageTraceSourceDataType.LOCAL_FILE;
			ImageFilePath = imageFilePath;
			// The colour count default of 5.0 is passed as the integer 5.
			ImageTraceCanvasViewModel = new ImageTraceCanvasViewModel(imageFilePath, selectedTraceType.ModelValue, (int)selectedColorCount, shouldIncludeBackground);
			ImageTraceCanvasViewModel.OnManagerInitialized += ImageTraceCanvasViewModel_OnManagerInitialized;
			ImageTraceCanvasViewModel.OnCreateDrawData += ImageTraceCanvasViewModel_OnCreateDrawData;
			// Creates the OK and Cancel buttons that CommonButtonList and OKPreviewButtonTitle
			// read.
			createFooterButtons();
		}

		/// <summary>
		/// 読み取りデータを元データとする
		/// </summary>
		public ImageTraceDialogViewModel(IBaseDialogService baseDialogService, ScanData scanData, CanvasViewModel canvasViewModel)
		{
			initCommonSetting(baseDialogService, canvasViewModel);
			sourceDataType = ImageTraceSourceDataType.SCANNED_DATA;
			// Scanned data has no path. The scan is kept in scanImageData so the fallback in
			// TracingOptionsSelectedCommand can reload it.
			ImageFilePath = "";
			scanImageData = scanData;
			ImageTraceCanvasViewModel = new ImageTraceCanvasViewModel(scanData, selectedTraceType.ModelValue, (int)selectedColorCount, shouldIncludeBackground);
			ImageTraceCanvasViewModel.OnManagerInitialized += ImageTraceCanvasViewModel_OnManagerInitialized;
			ImageTraceCanvasViewModel.OnCreateDrawData += ImageTraceCanvasViewModel_OnCreateDrawData;
			createFooterButtons();
		}

		/// <summary>
		/// キャンバス上の画像図形を元データとする
		/// </summary>
		public ImageTraceDialogViewModel(IBaseDialogService baseDialogService, IFreeForm freeForm, CanvasViewModel canvasViewModel)
		{
			initCommonSetting(baseDialogService, canvasViewModel);
			sourceDataType = ImageTraceSourceDataType.IMAGE_DATA;
			// The canvas image itself acts as the background, so pasting a copy is turned off and
			// cannot be turned back on.
			ShouldPasteBackgroundImage = false;
			PasteBackgroundImageEnabled = false;
			ImageFilePath = "";
			// Kept for naming, z-order placement and position correction of the traced shapes on
			// OK.
			imageFreeForm = freeForm;
			ImageTraceCanvasViewModel = new ImageTraceCanvasViewModel(freeForm, selectedTraceType.ModelValue, (int)selectedColorCount, shouldIncludeBackground);
			ImageTraceCanvasViewModel.OnManagerInitialized += ImageTraceCanvasViewModel_OnManagerInitialized;
			ImageTraceCanvasViewModel.OnCreateDrawData += ImageTraceCanvasViewModel_OnCreateDrawData;
			createFooterButtons();
		}

		/// <summary>
		/// 共通の初期設定
		/// </summary>
		private void initCommonSetting(IBaseDialogService baseDialogService, CanvasViewModel canvasViewModel)
		{
			this.canvasViewModel = canvasViewModel;
			this.baseDialogService = baseDialogService;
			// Resolved once and reused by PreviewImageTrace and the OK error paths.
			messageDialogService = CDI.Resolve<IMessageDialogService>();

			// トレース処理モード
			TraceTypeCollection = new ObservableCollection<PropertyDisplayObject<ImageTraceManager.TraceProcType>>();
			var traceTypeCreator = new TraceProcTypeDisplayObjectCreator<ImageTraceManager.TraceProcType>();
			var traceTypes = new List<ImageTraceManager.TraceProcType>
			{
				ImageTraceManager.TraceProcType.OUTLINE_OPTION,
				ImageTraceManager.TraceProcType.COLOR_OPTION
			};
			// EIT mode is offered only when the support service reports it and
			// CanvasAccessUtil.ActivatedEIT is true.
			if (CDI.Resolve<ISupportFunctionService>().IsEITSupported() && CanvasAccessUtil.ActivatedEIT)
			{
				traceTypes.Add(ImageTraceManager.TraceProcType.EIT_OPTION);
			}
			TraceTypeCollection = traceTypeCreator.CreatePropertyObservableCollection(traceTypes);
			// Written to the field so no setter logic runs. Index 0 is OUTLINE, because OUTLINE is
			// added first.
			selectedTraceType = TraceTypeCollection[0];

			// トレースの細かさ
			SmoothingLevelCollection = new ObservableCollection<PropertyDisplayObject<ImageTraceManager.SmoothingLevel>>();
			var smoothingLevelCreator = new SmoothingLevelDisplayObjectCreator<ImageTraceManager.SmoothingLevel>();
			var smoothingLevels = new List<ImageTraceManager.SmoothingLevel>
			{
				ImageTraceManager.SmoothingLevel.LOW,
				ImageTraceManager.SmoothingLevel.MEDIUM,
				ImageTraceManager.SmoothingLevel.HIGH
			};
			SmoothingLevelCollection = smoothingLevelCreator.CreatePropertyObservableCollection(smoothingLevels);
			// Defaults smoothing to LOW, the first entry.
			selectedSmoothingLevel = SmoothingLevelCollection[0];

			// These defaults are written straight to fields because their setters would call
			// PreviewImageTrace, and the trace canvas does not exist yet.
			selectedColorCount = 5d;
			shouldIncludeBackground = false;
			// Goes through the setter, but its preview runs only in EIT mode, and the mode here is
			// OUTLINE.
			TraceOutsideEdge = true;
			AddDrawChecked = false;
			DeleteDrawChecked = true;
			EraserChecked = false;
			VisibleChecked = false;
		}

		/// <summary>
		/// OK・Cancelボタンを作成する
		/// </summary>
		private void createFooterButtons()
		{
			// OK is the Positive-style button at index 0, which OKPreviewButtonTitle relies on.
			commonButtonList = new List<BaseDialogButton>
			{
				new BaseDialogButton(Resources.BUTTON_TITLE_OK, OKButtonProc, BaseDialogButton.BaseDialogButtonStyleKind.Positive, true),
				new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, CancelButtonProc, BaseDialogButton.BaseDialogButtonStyleKind.Normal, true)
			};
		}

		/// <summary>
		/// トレース用キャンバスの初期化完了
		/// </summary>
		private void ImageTraceCanvasViewModel_OnManagerInitialized()
		{
			// Built only once the trace canvas manager is ready, because the receiver needs
			// ImageTraceCanvasManager.
			canvasDrawMessageReceiver = new Core.CanvasDrawMessages.CanvasDrawMessageReceiver(ImageTraceCanvasViewModel.ImageTraceCanvasManager, this);
			// After the user finishes resizing or moving a shape on the trace canvas, the preview
			// is recomputed.
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_StretchEnd>(ShapeResizeEndedMessageReceiver, 215);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_MoveEnd>(ShapeMoveEndedMessageReceiver, 211);
			// The first preview happens here, once the canvas can render it.
			PreviewImageTrace();
		}

		/// <summary>
		/// 描画データ作成完了
		/// </summary>
		private void ImageTraceCanvasViewModel_OnCreateDrawData()
		{
			// Re-previews after the trace canvas reports new drawing data.
			PreviewImageTrace();
		}

		/// <summary>
		/// 図形のリサイズ終了
		/// </summary>
		private void ShapeResizeEndedMessageReceiver(SCObjectMessage_StretchEnd msg)
		{
			PreviewImageTrace();
		}

		/// <summary>
		/// 図形の移動終了
		/// </summary>
		private void ShapeMoveEndedMessageReceiver(SCObjectMessage_MoveEnd msg)
		{
			PreviewImageTrace();
		}

		/// <summary>
		/// トレース結果をプレビューする
		/// </summary>
		private void PreviewImageTrace(bool changeTraceMode = false)
		{
			// Sends every current setting in one call, so each caller re-traces with the full
			// option set, not only the changed one.
			var result = ImageTraceCanvasViewModel.PreviewImageTrace(this.SelectedTraceType.ModelValue, (int)this.SelectedColorCount, ShouldIncludeBackground, this.TraceOutsideEdge, this.SelectedSmoothingLevel.ModelValue, changeTraceMode);
			if (result != ImageTraceManager.ImageTraceResult.OK)
			{
				// Analytics is resolved only on failure.
				var gaService = CDI.Resolve<IGoogleAnalyticsService>();
				switch (result)
				{
					// A file that failed to open and a file of an invalid type share error E12002.
					case ImageTraceManager.ImageTraceResult.E001_FILE_OPEN_FAILED:
					case ImageTraceManager.ImageTraceResult.E002_FILE_TYPE_INVALID:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12002.ToString());

						messageDialogService.ShowError(ErrorCode.E12002);
						break;
					case ImageTraceManager.ImageTraceResult.E003_IMAGETRACE_PROC_FAILED:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12003.ToString());

						messageDialogService.ShowError(ErrorCode.E12003);
						break;
					case ImageTraceManager.ImageTraceResult.E004_PREVIEW_PROC_FAILED:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12004.ToString());

						messageDialogService.ShowError(ErrorCode.E12004);
						break;
					case ImageTraceManager.ImageTraceResult.E006_PREVIEW_PROC_FAILED_EIT:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12008.ToString());

						messageDialogService.ShowError(ErrorCode.E12008);
						break;
					// A graph-cut failure is only a warning: no analytics event is sent and the
					// preview result is kept.
					case ImageTraceManager.ImageTraceResult.N001_GRAPHCUT_FAILED:
						messageDialogService.ShowWarning(ErrorCode.N12001);
						break;
				}

				// Results with no case above produce no message. E006 also raises IsEitDllError,
				// which TracingOptionsSelectedCommand uses to fall back from EIT.
				if (result == ImageTraceManager.ImageTraceResult.E006_PREVIEW_PROC_FAILED_EIT)
				{
					IsEitDllError = true;
				}
			}
		}

		#endregion // constructor

		#region commands

		// ファイル選択コマンド
		private PropertyBindableCommand fileSelectButtonCommand;

		/// <summary>
		/// Enabled only for LOCAL_FILE sources, so scanned and canvas-image sessions cannot swap
		/// their image.
		/// </summary>
		public PropertyBindableCommand FileSelectButtonCommand
		{
			get
			{
				return this.fileSelectButtonCommand
					?? (this.fileSelectButtonCommand =
						new PropertyBindableCommand(() =>
						{
							var gaService = CDI.Resolve<IGoogleAnalyticsService>();
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec, GoogleAnalyticsConsts.GAAction_LoadFromPC);

							// A null or empty return, such as a cancelled picker, leaves all state
							// unchanged.
							string path = ImageTraceManager.Instance.SelectFile(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec);
							if (!string.IsNullOrEmpty(path))
							{
								sourceDataType = ImageTraceSourceDataType.LOCAL_FILE;
								this.ImageFilePath = path;
								// Drawing-tool flags return to their defaults, so edits made on
								// the old image do not carry over.
								AddDrawChecked = false;
								DeleteDrawChecked = true;
								EraserChecked = false;
								VisibleChecked = false;
								// The new image is loaded before the preview so the preview traces
								// the new file.
								ImageTraceCanvasViewModel.UpdateImage(path);
								this.PreviewImageTrace();
								// Shows the ink canvas in EIT mode and hides it otherwise,
								// matching TracingOptionsSelectedCommand.
								if (IsEitSelected == true)
								{
									ImageTraceCanvasViewModel.VisibleInkCanvas();
								}
								else
								{
									ImageTraceCanvasViewModel.HiddenInkCanvas();
								}
							}
						},
						() => sourceDataType == ImageTraceSourceDataType.LOCAL_FILE));
			}
		}

		// OK・Cancelボタン
		private List<BaseDialogButton> commonButtonList;

		/// <summary>
		/// Sends one OK event, then the paste option and trace mode. In EIT mode only, it also
		/// sends smoothing level and outer-edge settings.
		/// </summary>
		private void trackImageTraceEvent(IGoogleAnalyticsService gaService)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec, GoogleAnalyticsConsts.GAAction_OK);

			/* オプション "Paste image on work area" */
			string isPasted = shouldPasteBackgroundImage ? GoogleAnalyticsConsts.GALabel_ON : GoogleAnalyticsConsts.GALabel_OFF;
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec, GoogleAnalyticsConsts.GAAction_PasteImageOnWorkArea, isPasted);

			/* オプション "Tracing Options" */
			string traceMode = GoogleAnalyticsConsts.GALabel_ImageTrace_Option_Outline;
			// Starts from the outline label, so OUTLINE and any unlisted mode report as outline.
			switch (this.SelectedTraceType.ModelValue)
			{
				case ImageTraceManager.TraceProcType.COLOR_OPTION:
					traceMode = GoogleAnalyticsConsts.GALabel_ImageTrace_Option_Color;
					break;
				case ImageTraceManager.TraceProcType.EIT_OPTION:
					traceMode = GoogleAnalyticsConsts.GALabel_ImageTrace_Option_EIT;
					break;
			}

			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec, GoogleAnalyticsConsts.GAAction_TracingOptions, traceMode);

			/* オプション EIT時のみ指定できるオプション */
			if (this.SelectedTraceType.ModelValue == ImageTraceManager.TraceProcType.EIT_OPTION)
			{
				// Subオプション "Output tracing level"
				string outputLevel = GoogleAnalyticsConsts.GALabel_EIT_OutputTracingLevel_Low;
				// LOW, and any unlisted level, report the Low label.
				switch (this.SelectedSmoothingLevel.ModelValue)
				{
					case ImageTraceManager.SmoothingLevel.MEDIUM:
						outputLevel = GoogleAnalyticsConsts.GALabel_EIT_OutputTracingLevel_Middle;
						break;
					case ImageTraceManager.SmoothingLevel.HIGH:
						outputLevel = GoogleAnalyticsConsts.GALabel_EIT_OutputTracingLevel_High;
						break;
				}

				gaService.TrackEvent(
					GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
					GoogleAnalyticsConsts.GAAction_OutputTracingLevel,
					outputLevel);

				// Subオプション "Trace outer edge only"
				string traceOuter = this.TraceOutsideEdge ? GoogleAnalyticsConsts.GALabel_ON : GoogleAnalyticsConsts.GALabel_OFF;

				gaService.TrackEvent(
					GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
					GoogleAnalyticsConsts.GAAction_TraceOuterEdgeOnly,
					traceOuter);
			}
		}

		/// <summary>
		/// OKボタン押下後処理
		/// </summary>
		private void OKButtonProc()
		{
			// Analytics is recorded before validation, so an OK that is rejected below is still
			// counted.
			var gaService = CDI.Resolve<IGoogleAnalyticsService>();

			// イメージトレースのトラッキング情報を出力
			this.trackImageTraceEvent(gaService);

			// The selection check applies only when a background will be grouped with the result,
			// either from pasting or from a canvas-image source.
			if (this.shouldPasteBackgroundImage || this.sourceDataType == ImageTraceSourceDataType.IMAGE_DATA)
			{

				// グループ256個チェック
				if (!canvasViewModel.LayerTreeCollection.IsSelectionEmpty() &&
					!canvasViewModel.LayerTreeViewModel.CanExecuteGroup()) // 256個以上だよ
				{
					// The dialog stays open after this error, because the method returns before
					// Dismiss.
					CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E12006);
					CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
						GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
						GoogleAnalyticsConsts.GAAction_Error,
						ErrorCode.E12006.ToString());

					return;
				}
			}

			// Runs the real trace with the same options the preview used. Item1 is the result code
			// and Item2 the data to draw.
			var resultAndValue = ImageTraceCanvasViewModel.ExecuteImageTrace(this.SelectedTraceType.ModelValue, (int)this.SelectedColorCount, ShouldIncludeBackground, this.TraceOutsideEdge, this.SelectedSmoothingLevel.ModelValue);

			// 結果のチェック
			if (resultAndValue.Item1 != ImageTraceManager.ImageTraceResult.OK && resultAndValue.Item1 != ImageTraceManager.ImageTraceResult.N001_GRAPHCUT_FAILED)
			{
				switch (resultAndValue.Item1)
				{
					case ImageTraceManager.ImageTraceResult.E001_FILE_OPEN_FAILED:
					case ImageTraceManager.ImageTraceResult.E002_FILE_TYPE_INVALID:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12002.ToString());

						messageDialogService.ShowError(ErrorCode.E12002);
						return;
					case ImageTraceManager.ImageTraceResult.E003_IMAGETRACE_PROC_FAILED:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12003.ToString());

						messageDialogService.ShowError(ErrorCode.E12003);
						return;
					case ImageTraceManager.ImageTraceResult.E005_IMAGETRACE_PROC_FAILED_EIT:
						gaService.TrackEvent(
							GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec,
							GoogleAnalyticsConsts.GAAction_Error,
							ErrorCode.E12007.ToString());

						messageDialogService.ShowError(ErrorCode.E12007);
						return;
					// E004 and any unlisted result return silently, leaving the dialog open.
					case ImageTraceManager.ImageTraceResult.E004_PREVIEW_PROC_FAILED:
					default:
						return;
				}
			}

			// A successful OK closes the parent dialog as well.
			IsCloseParentDialog = true;

			baseDialogService.Dismiss();

			// インジケータ表示。
			Manager manager = canvasViewModel.CanvasManager;
			// The drawing work is queued on the canvas UI context after this dialog is dismissed.
			// It then runs inside a blocking wait-indicator dialog.
			manager.UIContext.BeginInvoke(() =>
				{
            CDI.Resolve<IIndicatorDialogService>().ShowSynchronously(Resources.LABEL_WAIT, () =>
			{
				// All shapes added below are created while this HistoryProhibitManager scope over
				// the canvas history manager is active.
				using (new HistoryProhibitManager(manager.HistoryManager))
				{
				// 背景追加。
				IFreeForm backgroundImageFreeForm = null;
				// A background is pasted only when the option is on and image import is supported.
				if (this.shouldPasteBackgroundImage
					&& CDI.Resolve<ISupportFunctionService>().IsImageImportSupported())
				{
					backgroundImageFreeForm = AddBackgroundImage();
				}

				if(this.sourceDataType == ImageTraceSourceDataType.IMAGE_DATA)
				{
					// For canvas-image sources, the existing shape is used as the background for
					// grouping.
					backgroundImageFreeForm = this.imageFreeForm;
				}

				// 結果描画。
				List<IFreeForm> imageTrace_resultList = null;
				// EIT results are drawn at offset 0,0. Other modes offset by the selected image's
				// left and top, rounded to the nearest integer with ties to even, so 12.5 gives 12
				// and 13.5 gives 14.
				if (this.SelectedTraceType.ModelValue == ImageTraceManager.TraceProcType.EIT_OPTION)
				{
					imageTrace_resultList = ImageTraceManager.Instance.DrawImageTraceData(
						manager,
						resultAndValue.Item2,
						0,
						0,
						this.ImageTraceCanvasViewModel.horizontalDpi,
						this.ImageTraceCanvasViewModel.verticalDpi);
				}
				else
				{
					imageTrace_resultList = ImageTraceManager.Instance.DrawImageTraceData(
						manager,
						resultAndValue.Item2,
						(int)Math.Round(this.ImageTraceCanvasViewModel.SelectedImageLeft),
						(int)Math.Round(this.ImageTraceCanvasViewModel.SelectedImageTop),
						this.ImageTraceCanvasViewModel.horizontalDpi,
						this.ImageTraceCanvasViewModel.verticalDpi);
				}

				// Places the traced shapes in z-order relative to the original image shape, within
				// that shape's parent.
				if(this.sourceDataType == ImageTraceSourceDataType.IMAGE_DATA && imageTrace_resultList != null)
				{
					manager.ObjectZIndexImpl.MoveTo(imageTrace_resultList.ToList<IScanCanvasObject>(), this.imageFreeForm.Parent, this.imageFreeForm, false);
				}

				// Grouping, deselection and repositioning happen only when at least one shape was
				// drawn.
				if (imageTrace_resultList != null && imageTrace_resultList.Count > 0)
				{
					// イメージトレース成功。

					// 背景とグループ分け。
					if (backgroundImageFreeForm != null)
					{
						GroupTraceResult(imageTrace_resultList, backgroundImageFreeForm);
					}

					// 選択解除。
					manager.SelectionImpl.ClearSelection();
					
					// Scanned canvases are flagged for position adjustment, as the inline note
					// explains.
					if(this.sourceDataType == ImageTraceSourceDataType.SCANNED_DATA)
					{
						// 読み取りキャンバスの場合はヘッダー外を編集しないように座標調整のフラグをたてる。
						CanvasSettingManager.Instance.SetNeedAdjustPosition(manager, true);
					}

					// Each shape is shifted by the image's top-left minus OriginForAdd. With
					// origin (100, 50) and image top-left (300, 200), every shape moves by (200,
					// 150).
					if (this.sourceDataType == ImageTraceSourceDataType.IMAGE_DATA)
					{
						// 配置前に本来のオフセットへ補正。
						foreach(IFreeForm ff in imageTrace_resultList)
						{
							DoublePoint defaultOrigin = manager.CanvasManager.OriginForAdd;
							ff.MoveBy(-defaultOrigin.X, -defaultOrigin.Y, UnitConverter.Unit.SC);

							DoublePoint imageOrigin = this.imageFreeForm.Figure.GetActualBounds().TopLeft;
							ff.MoveBy(imageOrigin.X, imageOrigin.Y, UnitConverter.Unit.SC);
						}
					}
				}
			}
			});
                });
		}

		/// <Summary>
		/// トレース結果とほかのオブジェクトをグループ化する
		/// </Summary>
		/// <param name="tracedFreeFormList"></param>
		/// <param name="backgroundImageFreeForm"></param>
		private void GroupTraceResult(List<IFreeForm> tracedFreeFormList, IFreeForm backgroundImageFreeForm)
		{
			// The background is selected first, then every traced shape, and all are grouped as a
			// CRAFT group with an empty name.
			Manager manager = canvasViewModel.CanvasManager;
			var selectionObjects = new List<IScanCanvasObject>();
			selectionObjects.Add(backgroundImageFreeForm);
			selectionObjects.AddRange(tracedFreeFormList.ToList());
			manager.SelectionImpl.ClearAndSelect(selectionObjects.ToArray());
			manager.GroupImpl.Grouping("", true, ScanCanvas.Group.GroupType.CRAFT);
		}

		/// <summary>
		/// 背景画像を追加する
		/// </summary>
		private IFreeForm AddBackgroundImage()
		{
			// Returns null when the trace canvas holds no processed image, so OKButtonProc then
			// skips grouping unless the source is a canvas image.
			Manager manager = canvasViewModel.CanvasManager;

			// 画像トレースで加工した画像データ。
			if (this.ImageTraceCanvasViewModel.ImageBinData == null)
			{
				return null;
			}
			var imageData = this.ImageTraceCanvasViewModel.ImageBinData;

			// 画像サイズ取得。
			IBackgroundImage bgImage = manager.FreeFormFactory.CreateBackgroundImage(imageData);
			Dpi imageDpi = ImageTraceManager.Instance.GetDpi(imageData);
			// Each axis is converted to SC units with its own DPI, so images with unequal
			// horizontal and vertical DPI keep their proportions.
			double scWidth = ScanCanvas.Geometry.UnitConverter.PixelToSC(bgImage.Size.W, imageDpi.HorizontalDpi);
			double scHeight = ScanCanvas.Geometry.UnitConverter.PixelToSC(bgImage.Size.H, imageDpi.VerticalDpi);

			// 配置位置は原点。
			var pasteOrigin = canvasViewModel.CanvasManager.CanvasManager.OriginForAdd;

			// 背景追加。
			return ManagerImplementer.AddImageElement(canvasViewModel.CanvasManager, imageData, pasteOrigin.X, pasteOrigin.Y, scWidth, scHeight);
		}

		/// <summary>
		/// Cancelボタン押下後処理
		/// </summary>
		public void CancelButtonProc()
		{
			var gaService = CDI.Resolve<IGoogleAnalyticsService>();
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ImageTrace_Exec, GoogleAnalyticsConsts.GAAction_Cancel);

			// Cancel closes only this dialog and leaves the parent open.
			IsCloseParentDialog = false;

			baseDialogService.Dismiss();
		}

		/// <Summary>
		/// ダイアログボタン
		/// </Summary>
		public override List<BaseDialogButton> CommonButtonList
		{
			get
			{
				return this.commonButtonList;
			}
		}

		/// <Summary>
		/// OK・Cancelボタンのコマンドとタイトル
		/// </Summary>
		private PropertyBindableCommand okPreviewCommand, cancelCommand;

		/// <summary>
		/// Shares OKButtonProc with the footer OK button, so both behave the same.
		/// </summary>
		public PropertyBindableCommand OKPreviewCommand => this.okPreviewCommand ?? (this.okPreviewCommand = new PropertyBindableCommand(OKButtonProc));

		public PropertyBindableCommand CancelCommand => this.cancelCommand ?? (this.cancelCommand = new PropertyBindableCommand(CancelButtonProc));

		/// <summary>
		/// Reads the first footer button, so it depends on createFooterButtons having run in the
		/// constructor.
		/// </summary>
		public string OKPreviewButtonTitle => this.commonButtonList[0].BaseDialogButtonTitle;

		/// <Summary>
		/// 選択色数の最大値
		/// </Summary>
		public int ColorCountMaxValue
		{
			get { return 20; }
		}

		/// <Summary>
		/// 選択色数の最小値
		/// </Summary>
		public int ColorCountMinValue
		{
			get { return 2; }
		}

		// ズームイン縮小 --------------------------------------------

		/// <Summary>
		/// ズームインコマンド
		/// </summary>
		private PropertyBindableCommand zoomInCommand;

		public PropertyBindableCommand ZoomInCommand
		{
			get
			{
				return this.zoomInCommand
					?? (this.zoomInCommand =
						new PropertyBindableCommand(() =>
						{
							// 表示を拡大する。
							this.ImageTraceCanvasViewModel.ZoomIn();
						}));
			}
		}

		/// <Summary>
		/// ズームアウトコマンド
		/// </summary>
		private PropertyBindableCommand zoomOutCommand;

		public PropertyBindableCommand ZoomOutCommand
		{
			get
			{
				return this.zoomOutCommand
					?? (this.zoomOutCommand =
						new PropertyBindableCommand(() =>
						{
							// 表示を縮小する。
							this.ImageTraceCanvasViewModel.ZoomOut();
						}));
			}
		}

		// EITオプション -------------------------------------------

		/// <Summary>
		/// 通常のトレースオプションが選択されているかどうか
		/// </Summary>
		public bool IsNormalSelected
		{
			get
			{
				// True for every mode except EIT. It is always the opposite of IsEitSelected.
				return (SelectedTraceType.ModelValue != ImageTraceManager.TraceProcType.EIT_OPTION) ? true : false;
			}
		}

		/// <Summary>
		/// 「手書き自動線補正」が選択されているかどうか
		/// </Summary>
		public bool IsEitSelected
		{
			get
			{
				return (SelectedTraceType.ModelValue == ImageTraceManager.TraceProcType.EIT_OPTION) ? true : false;
			}
		}

		/// <Summary>
		/// 切り取りコマンド(トレース範囲の枠を表示する)
		/// </summary>
		private PropertyBindableCommand cropCommand;

		public PropertyBindableCommand CropCommand
		{
			get
			{
				return this.cropCommand
					?? (this.cropCommand =
						new PropertyBindableCommand(() =>
						{
							this.ImageTraceCanvasViewModel.CropArea();
						},
						() => ShouldEnableForEIT));
			}
		}

		/// <Summary>
		/// 追加コマンド
		/// </summary>
		private PropertyBindableCommand addDrawCommand;

		public PropertyBindableCommand AddDrawCommand
		{
			get
			{
				return this.addDrawCommand
					?? (this.addDrawCommand =
						new PropertyBindableCommand(() =>
						{
							this.ImageTraceCanvasViewModel.AddDrawArea();
						},
						() => ShouldEnableForEIT));
			}
		}

		/// <Summary>
		/// 削除コマンド
		/// </summary>
		private PropertyBindableCommand deleteDrawCommand;

		public PropertyBindableCommand DeleteDrawCommand
		{
			get
			{
				return this.deleteDrawCommand
					?? (this.deleteDrawCommand =
						new PropertyBindableCommand(() =>
						{
							this.ImageTraceCanvasViewModel.DeleteDrawArea();
						},
						() => ShouldEnableForEIT));
			}
		}

		/// <Summary>
		/// 消しゴムコマンド
		/// </summary>
		private PropertyBindableCommand eraserCommand;

		public PropertyBindableCommand EraserCommand
		{
			get
			{
				return this.eraserCommand
					?? (this.eraserCommand =
						new PropertyBindableCommand(() =>
						{
							this.ImageTraceCanvasViewModel.Eraser();
						},
						() => ShouldEnableForEIT));
			}
		}

		/// <Summary>
		/// オールクリアコマンド
		/// </summary>
		private PropertyBindableCommand allClearCommand;

		public PropertyBindableCommand AllClearCommand
		{
			get
			{
				return this.allClearCommand
					?? (this.allClearCommand =
						new PropertyBindableCommand(() =>
						{
							// クリア処理
							this.ImageTraceCanvasViewModel.AllCrear();
						},
						() => ShouldEnableForEIT));
			}
		}

		/// <Summary>
		/// 表示コマンド
		/// </summary>
		private PropertyBindableCommand visibleCommand;

		public PropertyBindableCommand VisibleCommand
		{
			get
			{
				return this.visibleCommand
					?? (this.visibleCommand =
						new PropertyBindableCommand(() =>
						{
							// 表示・非表示処理
							this.ImageTraceCanvasViewModel.VisibleDraw();
							// The trace canvas flips its own visibility, and the dependent
							// commands and outer-edge enablement are then asked to re-query.
							AddDrawCommand.RaiseCanExecuteChanged();
							DeleteDrawCommand.RaiseCanExecuteChanged();
							EraserCommand.RaiseCanExecuteChanged();
							AllClearCommand.RaiseCanExecuteChanged();
							RaisePropertyChanged(() => TraceOutsideEdgeEnabled);
						}));
			}
		}

		public bool ShouldEnableForEIT
		{
			get
			{
				// Derived from VisibleChecked. Every EIT editing command and
				// TraceOutsideEdgeEnabled read this one value.
				return (!VisibleChecked);
			}
		}

		#endregion // commands
	}
}
