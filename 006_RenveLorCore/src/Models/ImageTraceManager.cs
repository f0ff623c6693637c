/*
 * Turns image bytes into traced vector path data or preview images, and places traced shapes onto
 * an editing canvas. Each public Create method first calls createImageTracePramfromImageData,
 * which stores the bytes and the size, resolution and type read from them in instance fields. A
 * private helper then copies those fields into a new ShapeEngineC, runs it, and maps its bool
 * result and any reported exception to an ImageTraceResult, logging failures together with their
 * inputs. The enhanced methods also fill ConfigPosX/ConfigPosY with eight points around the mask
 * rectangle and set isDonut before the engine runs. All of this state lives on the shared
 * instance, so each call replaces what the previous call left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CYROVIA.LogOutput;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using TORMENEX.Core.Model;
using RenveLor.Resources.Strings;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;

namespace RenveLor.Core.Models
{
	/// <summary>
	/// Reached through Instance; callers get one shared object, so the image fields describe
	/// whichever image was passed most recently.
	/// </summary>
	public class ImageTraceManager
	{
		/// <summary>
		/// SUCCESS, OK and COMPLETE_INTERNAL share one value, so comparing against any of them
		/// gives the same answer. N001_GRAPHCUT_FAILED comes only from the enhanced paths, and
		/// CreateEnhanceImageTraceData still hands back its element list with it.
		/// </summary>
		public enum ImageTraceResult
		{
			SUCCESS,
			E001_FILE_OPEN_FAILED,
			E002_FILE_TYPE_INVALID,
			E003_IMAGETRACE_PROC_FAILED,
			E004_PREVIEW_PROC_FAILED,
			E005_IMAGETRACE_PROC_FAILED_EIT,
			E006_PREVIEW_PROC_FAILED_EIT,
			N001_GRAPHCUT_FAILED,
			OK = SUCCESS,
			COMPLETE_INTERNAL = SUCCESS,
		};

		/// <summary>
		/// Cast to int and written to the engine's m_type, so the declared order matters:
		/// NOT_AVAILABLE is 0 and EIT_OPTION is 3.
		/// </summary>
		public enum TraceProcType
		{
			NOT_AVAILABLE,
			OUTLINE_OPTION,
			COLOR_OPTION,
			EIT_OPTION
		};

		/// <summary>
		/// Cast to int and written to m_FOTSmoothParam, giving NOT_SETTING 0 through HIGH 3;
		/// reordering changes the value the engine receives.
		/// </summary>
		public enum SmoothingLevel
		{
			NOT_SETTING,
			LOW,
			MEDIUM,
			HIGH
		};

		/// <summary>
		/// Created on the first read of Instance and reused after that.
		/// </summary>
		private static ImageTraceManager instance;	//シングルトンのインスタンス
		private IMessageDialogService messageDialogService;

		public static ImageTraceManager Instance
		{
			get
			{
				return instance ?? (instance = new ImageTraceManager());
			}
		}

		/// <summary>
		/// Private, so the only instance is the one built by Instance; the dialog service is
		/// resolved once here and later used by SelectFile.
		/// </summary>
		private ImageTraceManager()
		{
			messageDialogService = CDI.Resolve<IMessageDialogService>();
		}

		public const int COLOR_LIMIT_MIN = 2;
		public const int COLOR_LIMIT_MAX = 20;
		public const float IMAGE_THRE_MIN_RESOLUTION_X = 10;
		public const float IMAGE_THRE_MIN_RESOLUTION_Y = 10;
		public const float IMAGE_THRE_MAX_RESOLUTION_X = 150;
		public const float IMAGE_THRE_MAX_RESOLUTION_Y = 150;
		public const int IMAGE_THRE_WIDTH_INCH = 18;
		public const int IMAGE_THRE_HEIGHT_INCH = 18;
		/// <summary>
		/// Sizes ConfigPosX and ConfigPosY; calcCompositionPoint writes indices 0 to 7, so it
		/// cannot be smaller than 8.
		/// </summary>
		public const int COMPOSITION_POINT_NUM = 8;

		/// <summary>
		/// Set by createImageTracePramfromImageData and read by the parameter setters and by
		/// createLogMessage, which reports the image that was parsed last.
		/// </summary>
		private byte[] ImgFileBin;
		private int ImgWidth;
		private int ImgHeight;
		private float ImgXdpi;
		private float ImgYdpi;
		/// <summary>
		/// Recomputed from ImgType before each standard engine call.
		/// </summary>
		private bool isPngImage;
		private ImageType ImgType;
		/// <summary>
		/// Set by both enhanced parameter setters as the inverse of isOutline, then passed to the
		/// engine.
		/// </summary>
		private bool isDonut;
		/// <summary>
		/// Reallocated at the start of each enhanced public method, before the image is even
		/// parsed.
		/// </summary>
		private float[] ConfigPosX;
		private float[] ConfigPosY;

		private static List<FileType> fileTypeList = new List<FileType>
		{
			FileType.Bmp,
			FileType.Jpeg,
			FileType.Png,
			FileType.Gif
		};

		#region  エラーログ出力用文言

		// --- エラー発生時に出力するエラーログの文言
		private const string ERRORLOG_STRING = "ErrLog.ToString";
		// --- エラー発生時に出力するエラーログの文言（エラー発生箇所）
		private const string ERROR_PROC_NIT_PREVEW = "NIT_Preview";
		private const string ERROR_PROC_NIT_TRACE = "NIT_TRACE";
		private const string ERROR_PROC_EIT_PREVEW_FIRST = "EIT_Preview_First";
		private const string ERROR_PROC_EIT_PREVEW_NEXT = "EIT_Preview_Next";
		private const string ERROR_PROC_EIT_TRACE = "EIT_TRACE";
		// --- エラー発生時に出力するエラーログの文言（入力パラメータの名称）
		private const string INPUT_MASK_POS_X = "Mask_UpperLeft_Position_X";
		private const string INPUT_MASK_POS_Y = "Mask_UpperLeft_Position_Y";
		private const string INPUT_MASK_SIZE_X = "Mask_Size_X";
		private const string INPUT_MASK_SIZE_Y = "Mask_Size_Y";
		private const string INPUT_TRACETYPE = "TraceType";
		private const string INPUT_COLOR_NUM = "Number of Color";
		private const string INPUT_BACKGROUND_FLAG = "Including Background";
		private const string INPUT_MASK_DATA = "Mask_Data";
		private const string INPUT_CONFIG_POS_X = "Config_Pos_X";
		private const string INPUT_CONFIG_POS_Y = "Config_Pos_Y";
		private const string INPUT_SMOOTH_PARAM = "Smoothing Level";
		private const string INPUT_OUTLINE_FLAG = "Is Outline";
		private const string INPUT_IMAGE_WIDTH = "Input Image Width";
		private const string INPUT_IMAGE_HEIGHT = "Input Image Height";
		private const string INPUT_IMAGE_DPI_X = "Input Image Horizontal Resolution";
		private const string INPUT_IMAGE_DPI_Y = "Input Image Vertical Resolution";

		#endregion

		//対象ファイルを用意、通常タイプのプレビュー画像作成
		public Tuple<ImageTraceResult, byte[], Dpi> CreatePreviewData(byte[] ImageData, int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			ImageTraceResult ITResult;
			byte[] PreviewImage;

			// A null input gives E001 and unreadable image info gives E002; either way the engine
			// never runs and both other tuple items are null.
			if ((ITResult = createImageTracePramfromImageData(ImageData)) != ImageTraceResult.SUCCESS) {
				return Tuple.Create(ITResult, (byte[])null, (Dpi)null);
			}

			if ((ITResult = previewInterface(out PreviewImage,
											 MaskPosPoint_X, MaskPosPoint_Y,
											 MaskSize_W, MaskSize_H,
											 TraceType, ColorNum, isBackGroundChk)) != ImageTraceResult.SUCCESS) {
				// On failure the tuple carries whatever the engine wrote to its out parameter,
				// with a null Dpi.
				return Tuple.Create(ITResult, PreviewImage, (Dpi)null);
			}

			// The Dpi comes from the resolution fields filled when the image was parsed.
			return Tuple.Create(ITResult, PreviewImage, new Dpi(ImgXdpi, ImgYdpi));
		}

		//対象ファイルを用意、通常タイプのトレース処理
		public Tuple<ImageTraceResult, List<SVGPathAttr>> CreateImageTraceData(byte[] ImageData, int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			ImageTraceResult ITResult;
			// Passed by ref so the engine can add path elements to it.
			List<SVGPathAttr> elems = new List<SVGPathAttr>();

			if ((ITResult = createImageTracePramfromImageData(ImageData)) != ImageTraceResult.SUCCESS) {
				return Tuple.Create(ITResult, (List<SVGPathAttr>)null);
			}

			if ((ITResult = imageTraceProc(ref elems, MaskPosPoint_X, MaskPosPoint_Y, 
				MaskSize_W, MaskSize_H, TraceType, ColorNum, isBackGroundChk)) != ImageTraceResult.SUCCESS) {
				// Elements the engine may have added before failing are discarded; the caller
				// receives null.
				return Tuple.Create(ITResult, (List<SVGPathAttr>)null);
			}

			return Tuple.Create(ITResult, elems);
		}

		//トレースデータをキャンバスへ描画
		public List<IFreeForm> DrawImageTraceData(Manager manager, List<SVGPathAttr> elems,
			int MaskPosPoint_X, int MaskPosPoint_Y,
			float Xdpi, float Ydpi)
		{
			// The build and every AddFreeForm run inside this scope; when nothing is built, Cancel
			// is called before null is returned.
			using (HistoryProhibitManager prohibitManager = new HistoryProhibitManager(manager.HistoryManager)) {

				FreeFormImageTraceBuilder freeFormImageTraceBuilder = new FreeFormImageTraceBuilder(manager);
				List<IFreeForm> freeForms = freeFormImageTraceBuilder.ImageTraceBuild(manager, elems);

				if (freeForms.Count == 0) {
					prohibitManager.Cancel();
					return null;
				}

				foreach (IFreeForm freeForm in freeForms) {
					// Runs before the bounds are read, so the centre used below is taken from the
					// converted form.
					FreeFormBuilder.FreeFormPixelTo96DPISC(freeForm);

					// The canvas add origin is shifted by the mask offset, converted from image
					// pixels at the image DPI. A mask X of 0 leaves originx equal to
					// OriginForAdd.X, so only the form's own centre positions it.
					double originx = manager.CanvasManager.OriginForAdd.X + UnitConverter.PixelToSC(MaskPosPoint_X, Xdpi);
					double originy = manager.CanvasManager.OriginForAdd.Y + UnitConverter.PixelToSC(MaskPosPoint_Y, Ydpi);

					// Each form is placed at its own centre plus the shared origin, in SC units,
					// with the current group edit mode.
					manager.CanvasManager.AddFreeForm(
							freeForm,
							freeForm.ObjFrame.Bounds.CenterPoint.X + originx,
							freeForm.ObjFrame.Bounds.CenterPoint.Y + originy,
							UnitConverter.Unit.SC,
							manager.EditModeManager.EditMode.Group,
							false);
				}

				// Returns the same form instances that were added to the canvas.
				return freeForms;
			}
		}

		//対象ファイルを用意、新型タイプのプレビュー画像作成
		public Tuple<ImageTraceResult, byte[], Dpi> CreateEnhancePreviewData(byte[] ImageData, int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			// The points are computed before the image is checked, so they are replaced even when
			// the call then returns E001 or E002.
			ConfigPosX = new float[COMPOSITION_POINT_NUM];
			ConfigPosY = new float[COMPOSITION_POINT_NUM];
			calcCompositionPoint(MaskPosPoint_X, MaskPosPoint_Y, MaskSize_W, MaskSize_H);

			ImageTraceResult ITResult;
			byte[] PreviewImage;

			if ((ITResult = createImageTracePramfromImageData(ImageData)) != ImageTraceResult.SUCCESS) {
				return Tuple.Create(ITResult, (byte[])null, (Dpi)null);
			}

			// The engine result is passed through unchecked. Unlike CreatePreviewData, a Dpi is
			// built for every engine outcome, so callers must look at ITResult before using the
			// preview.
			ITResult = enhancePreviewInterfaceForEIT(out PreviewImage,
											 ConfigPosX, ConfigPosY,
											 SmoothParam, isOutline);

			return Tuple.Create(ITResult, PreviewImage, new Dpi(ImgXdpi, ImgYdpi));
		}

		//対象ファイルを用意、Advanceタイプのプレビュー画像作成
		public Tuple<ImageTraceResult, byte[], Dpi> CreateEnhancePreviewDataAdvance(byte[] ImageData, byte[] MaskData, int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			ConfigPosX = new float[COMPOSITION_POINT_NUM];
			ConfigPosY = new float[COMPOSITION_POINT_NUM];
			calcCompositionPoint(MaskPosPoint_X, MaskPosPoint_Y, MaskSize_W, MaskSize_H);

			ImageTraceResult ITResult;
			byte[] PreviewImage;

			if ((ITResult = createImageTracePramfromImageData(ImageData)) != ImageTraceResult.SUCCESS) {
				return Tuple.Create(ITResult, (byte[])null, (Dpi)null);
			}

			//Advanceのマスクファイルバイナリからの処理
			ITResult = enhancePreviewInterfaceForAdvance(out PreviewImage,
											 MaskData,
											 ConfigPosX, ConfigPosY,
											 SmoothParam, isOutline);

			// As in CreateEnhancePreviewData, the Dpi comes back whatever ITResult holds.
			return Tuple.Create(ITResult, PreviewImage, new Dpi(ImgXdpi, ImgYdpi));
		}

		//対象ファイルを用意、新型タイプのトレース処理
		public Tuple<ImageTraceResult, List<SVGPathAttr>> CreateEnhanceImageTraceData(byte[] ImageData, byte[] MaskData, int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H, 
			SmoothingLevel SmoothParam, bool isOutline)
		{
			// Same point setup as the preview paths, so trace and preview see the same eight
			// points for the same mask rectangle.
			ConfigPosX = new float[COMPOSITION_POINT_NUM];
			ConfigPosY = new float[COMPOSITION_POINT_NUM];
			calcCompositionPoint(MaskPosPoint_X, MaskPosPoint_Y, MaskSize_W, MaskSize_H);
			ImageTraceResult ITResult;
			List<SVGPathAttr> elems = new List<SVGPathAttr>();

			if ((ITResult = createImageTracePramfromImageData(ImageData)) != ImageTraceResult.SUCCESS) {
				return Tuple.Create(ITResult, (List<SVGPathAttr>)null);
			}

			if ((ITResult = enhanceImageTraceProc(ref elems, MaskData, 
				ConfigPosX, ConfigPosY, SmoothParam, isOutline)) != ImageTraceResult.SUCCESS) {
				// N001 keeps the elements the engine produced; every other failure returns null in
				// their place.
				if (ITResult == ImageTraceResult.N001_GRAPHCUT_FAILED) {
					return Tuple.Create(ITResult, elems);
				} else {
					return Tuple.Create(ITResult, (List<SVGPathAttr>)null);
				}
			}

			return Tuple.Create(ITResult, elems);
		}

		//画像データからパラメータ生成
		private ImageTraceResult createImageTracePramfromImageData(byte[] ImageData)
		{
			// Stored before the null check, so a null input leaves ImgFileBin null while the size
			// and DPI fields keep the previous image's values.
			ImgFileBin = ImageData;
			if (ImgFileBin == null) {
				return ImageTraceResult.E001_FILE_OPEN_FAILED;
			}

			// GetImageInfo writes the width, height, DPI and type straight into the fields through
			// its ref arguments.
			if (!Mvx.Resolve<IImageTraceService>().GetImageInfo(
				ImgFileBin, ref ImgWidth, ref ImgHeight, ref ImgXdpi, ref ImgYdpi, ref ImgType)) {
				return ImageTraceResult.E002_FILE_TYPE_INVALID;
			}

			return ImageTraceResult.SUCCESS;
		}

		//通常タイプのプレビュー画像生成処理
		private ImageTraceResult previewInterface(out byte[] PreviewImage,
			int MaskPosPoint_X, int MaskPosPoint_Y,
			int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			// A new engine for every call, so no engine state carries over from one preview to the
			// next.
			ShapeEngineC engine_c = new ShapeEngineC();
			imageTraceParamSet(ref engine_c, MaskPosPoint_X, MaskPosPoint_Y, MaskSize_W, MaskSize_H,
				TraceType, ColorNum, isBackGroundChk);

			isPngImage = false;
			if (this.ImgType == ImageType.PNG) {
				isPngImage = true;
			}

			Exception ErrLog = null;
			// The preview passes true as the second argument where the trace path passes false.
			if (!engine_c.ImageTracePreviewInterFace(out PreviewImage, 
				true, isPngImage, ref ErrLog)) {
				// If the engine fails without reporting an exception, nothing is logged but E004
				// is still returned.
				if (ErrLog != null) {
					var errLog = createLogMessage(ErrLog, MaskPosPoint_X, MaskPosPoint_Y,
						MaskSize_W, MaskSize_H, TraceType, ColorNum, isBackGroundChk);
					// Wait blocks until the log write finishes, and only then is the exception
					// reported to analytics and the result returned.
					LogOutputUtil.WriteAsync(
						Event.ErrorCatch,
						errLog,
						TrackingInformation.ApplicationFaultEmail).Wait();
					CDI.Resolve<IGoogleAnalyticsService>().TrackException(LogOutputUtil.CreateMessage(errLog), false);
				}
				return ImageTraceResult.E004_PREVIEW_PROC_FAILED;
			}

			return ImageTraceResult.SUCCESS;
		}

		//通常タイプのトレース生成処理
		private ImageTraceResult imageTraceProc(ref List<SVGPathAttr> elems,
			int MaskPosPoint_X, int MaskPosPoint_Y,
			int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			ShapeEngineC engine_c = new ShapeEngineC();
			imageTraceParamSet(ref engine_c, MaskPosPoint_X, MaskPosPoint_Y, MaskSize_W, MaskSize_H,
				TraceType, ColorNum, isBackGroundChk);

			isPngImage = false;
			if (this.ImgType == ImageType.PNG) {
				isPngImage = true;
			}

			Exception ErrLog = null;
			// Fills elems in place; on failure they may be partly filled, which
			// CreateImageTraceData discards.
			if (!engine_c.ImageTraceInterFace(ref elems, false,
				isPngImage, ref ErrLog)) {
				if (ErrLog != null) {
					var errLog = createLogMessage(ErrLog, MaskPosPoint_X, MaskPosPoint_Y,
						MaskSize_W, MaskSize_H, TraceType, ColorNum, isBackGroundChk);
					LogOutputUtil.WriteAsync(
						Event.ErrorCatch,
						errLog,
						TrackingInformation.ApplicationFaultEmail).Wait();
					CDI.Resolve<IGoogleAnalyticsService>().TrackException(LogOutputUtil.CreateMessage(errLog), false);
				}
				// Failures map to E003 here, while the preview path maps them to E004.
				return ImageTraceResult.E003_IMAGETRACE_PROC_FAILED;
			}

			return ImageTraceResult.SUCCESS;
		}

		//新型タイプのプレビュー画像生成処理（Load/Enhanceのみ）
		private ImageTraceResult enhancePreviewInterfaceForEIT(out byte[] PreviewImage,
			float[] ConfigPosX, float[] ConfigPosY,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			ShapeEngineC engine_c = new ShapeEngineC();
			enhanceImageTraceParamSet(ref engine_c, ConfigPosX, ConfigPosY, SmoothParam, isOutline);

			// Starts true; the engine can change it through the ref argument.
			bool isSuccessGraphcut = true;
			Exception ErrLog = null;
			if (!engine_c.EnhanceImageTracePreviewInterFace(out PreviewImage, isDonut,
				ref isSuccessGraphcut, ref ErrLog)) {
				// A false result with no exception and the flag still true is treated as a
				// graph-cut outcome and is not logged. A false result with the flag cleared falls
				// through to E006, and is logged only if an exception came back.
				if ((ErrLog == null) && isSuccessGraphcut) {
					return ImageTraceResult.N001_GRAPHCUT_FAILED;
				}

				if (ErrLog != null) {
					var errLog = createLogMessage(ErrLog, 
						new byte[0], ConfigPosX, ConfigPosY, SmoothParam, isOutline);
					LogOutputUtil.WriteAsync(
						Event.ErrorCatch,
						errLog,
						TrackingInformation.ApplicationFaultEmail).Wait();
					CDI.Resolve<IGoogleAnalyticsService>().TrackException(LogOutputUtil.CreateMessage(errLog), false);
				}
				return ImageTraceResult.E006_PREVIEW_PROC_FAILED_EIT;
			}

			return ImageTraceResult.SUCCESS;
		}

		//新型タイプのプレビュー画像生成処理（Advanceのみ）
		private ImageTraceResult enhancePreviewInterfaceForAdvance(out byte[] PreviewImage,
			byte[] MaskData,
			float[] ConfigPosX, float[] ConfigPosY,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			ShapeEngineC engine_c = new ShapeEngineC();
			enhanceImageTraceAdvanceParamSet(ref engine_c, MaskData, ConfigPosX, ConfigPosY, SmoothParam, isOutline);

			bool isSuccessGraphcut = true;
			Exception ErrLog = null;
			// Here a true engine result is checked first: with the flag still true the method
			// returns N001_GRAPHCUT_FAILED, and it returns SUCCESS only when the engine cleared
			// the flag.
			if (engine_c.EnhanceImageTraceAdvancePreviewInterFace(out PreviewImage, 
				isDonut,
				ref isSuccessGraphcut, ref ErrLog)) {
				if (isSuccessGraphcut) {
					return ImageTraceResult.N001_GRAPHCUT_FAILED;
				}
				return ImageTraceResult.SUCCESS;
			}

			//Advanceでのエラー処理
			if (ErrLog != null) {
				var errLog = createLogMessage(ErrLog, MaskData, ConfigPosX, ConfigPosY, SmoothParam, isOutline);
				LogOutputUtil.WriteAsync(
					Event.ErrorCatch,
					errLog,
					TrackingInformation.ApplicationFaultEmail).Wait();
				CDI.Resolve<IGoogleAnalyticsService>().TrackException(LogOutputUtil.CreateMessage(errLog), false);
			}
			return ImageTraceResult.E006_PREVIEW_PROC_FAILED_EIT;
		}

		//新型タイプのトレース生成処理
		private ImageTraceResult enhanceImageTraceProc(ref List<SVGPathAttr> elems, byte[] MaskData,
			float[] ConfigPosX, float[] ConfigPosY, 
			SmoothingLevel SmoothParam, bool isOutline)
		{
			ShapeEngineC engine_c = new ShapeEngineC();
			// Uses the Advance setter, which reads MaskData.Length, so a null mask throws
			// NullReferenceException before the engine runs.
			enhanceImageTraceAdvanceParamSet(ref engine_c, MaskData, ConfigPosX, ConfigPosY, SmoothParam, isOutline);

			bool isSuccessGraphcut = true;
			Exception ErrLog = null;
			// The mask reaches the engine twice: through the fields set above and as an argument
			// here.
			if (!engine_c.EnhanceImageTraceInterFace(ref elems, MaskData, isDonut,
				ref isSuccessGraphcut, ref ErrLog)) {
				// Same rule as the preview path: a silent failure with the flag still true becomes
				// N001, and elems keeps what the engine produced.
				if ((ErrLog == null) && isSuccessGraphcut) {
					return ImageTraceResult.N001_GRAPHCUT_FAILED;
				}
				if (ErrLog != null) {
					var errLog = createLogMessage(ErrLog, MaskData, 
						ConfigPosX, ConfigPosY, SmoothParam, isOutline);
					LogOutputUtil.WriteAsync(
						Event.ErrorCatch,
						errLog,
						TrackingInformation.ApplicationFaultEmail).Wait();
					CDI.Resolve<IGoogleAnalyticsService>().TrackException(LogOutputUtil.CreateMessage(errLog), false);
				}
				// Failures that are not N001 map to E005 whether or not an exception was logged.
				return ImageTraceResult.E005_IMAGETRACE_PROC_FAILED_EIT;
			}

			return ImageTraceResult.SUCCESS;
		}

		//パラメトリック生成（通常タイプ）
		private void imageTraceParamSet(ref ShapeEngineC engine_c,
			int MaskPosPoint_X, int MaskPosPoint_Y,
			int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			// ImgFileBin is non-null here because both public callers return E001 before reaching
			// this point.
			engine_c.m_imageFileBin = ImgFileBin;
			engine_c.m_imageByteNum = ImgFileBin.Length;
			engine_c.m_input_w = ImgWidth;
			engine_c.m_input_h = ImgHeight;
			engine_c.m_mask_x = MaskPosPoint_X;
			engine_c.m_mask_y = MaskPosPoint_Y;
			engine_c.m_mask_w = MaskSize_W;
			engine_c.m_mask_h = MaskSize_H;
			engine_c.m_image_hdpi = ImgXdpi;
			engine_c.m_image_vdpi = ImgYdpi;
			engine_c.m_cluster_count = ColorNum;
			engine_c.m_type = (int)TraceType;
			// m_IsRemoveBG is the inverse of the checkbox: keeping the background checked means
			// the background is not removed.
			if (isBackGroundChk) {
				engine_c.m_IsRemoveBG = false;
			} else {
				engine_c.m_IsRemoveBG = true;
			}

			//Default（OUTLINE_OPTION選択時）はTrue
			if (engine_c.m_type == (int)TraceProcType.OUTLINE_OPTION) {
				// Overrides the checkbox for OUTLINE_OPTION, so isBackGroundChk true still gives
				// m_IsRemoveBG true in that mode.
				engine_c.m_IsRemoveBG = true;
			}
		}

		/// <summary>
		/// Fills the shared arrays with eight points that go down the left edge of the mask, along
		/// the bottom, up the right edge and back along the top, using integer halves and
		/// last-pixel offsets. For x=10, y=20, w=100, h=50 this gives (10,20), (10,45), (10,69),
		/// (60,69), (109,69), (109,45), (109,20), (60,20). The arrays must be allocated before the
		/// call.
		/// </summary>
		private void calcCompositionPoint(int MaskPosPoint_X, int MaskPosPoint_Y, int MaskSize_W, int MaskSize_H)
		{
			ConfigPosX[0] = MaskPosPoint_X;
			ConfigPosY[0] = MaskPosPoint_Y;
			ConfigPosX[1] = MaskPosPoint_X;
			ConfigPosY[1] = MaskPosPoint_Y + (MaskSize_H / 2);
			ConfigPosX[2] = MaskPosPoint_X;
			ConfigPosY[2] = MaskPosPoint_Y + (MaskSize_H - 1);
			ConfigPosX[3] = MaskPosPoint_X + (MaskSize_W / 2);
			ConfigPosY[3] = MaskPosPoint_Y + (MaskSize_H - 1);
			ConfigPosX[4] = MaskPosPoint_X + (MaskSize_W - 1);
			ConfigPosY[4] = MaskPosPoint_Y + (MaskSize_H - 1);
			ConfigPosX[5] = MaskPosPoint_X + (MaskSize_W - 1);
			ConfigPosY[5] = MaskPosPoint_Y + (MaskSize_H / 2);
			ConfigPosX[6] = MaskPosPoint_X + (MaskSize_W - 1);
			ConfigPosY[6] = MaskPosPoint_Y;
			ConfigPosX[7] = MaskPosPoint_X + (MaskSize_W / 2);
			ConfigPosY[7] = MaskPosPoint_Y;
		}

		//パラメトリック生成（新型タイプ、Load/Enhanceのみ）
		private void enhanceImageTraceParamSet(ref ShapeEngineC engine_c,
			float[] ConfigPosX, float[] ConfigPosY,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			engine_c.m_FOTImageFileBin = ImgFileBin;
			engine_c.m_FOTImageFileBinLength = ImgFileBin.Length;
			engine_c.m_FOTImageWidth = ImgWidth;
			engine_c.m_FOTImageHeight = ImgHeight;
			engine_c.m_FOTimage_hdpi = ImgXdpi;
			engine_c.m_FOTimage_vdpi = ImgYdpi;
			engine_c.m_FOTSmoothParam = (int)SmoothParam;

			// The parameters refer to the same arrays as the ConfigPosX/ConfigPosY fields, so the
			// engine receives the points calculated by calcCompositionPoint.
			engine_c.InitFOTBasicMaskPoints(ref ConfigPosX, ref ConfigPosY);

			// isDonut ends up as !isOutline and is read later by the engine call in the same
			// helper.
			isDonut = false;
			if (!isOutline) {
				isDonut = true;
			}
		}

		//パラメトリック生成（新型タイプ、Advanceのみ）
		private void enhanceImageTraceAdvanceParamSet(ref ShapeEngineC engine_c, byte[] MaskData,
			float[] ConfigPosX, float[] ConfigPosY,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			engine_c.m_FOTImageFileBin = ImgFileBin;
			engine_c.m_FOTImageFileBinLength = ImgFileBin.Length;
			engine_c.m_FOTImageWidth = ImgWidth;
			engine_c.m_FOTImageHeight = ImgHeight;
			engine_c.m_FOTimage_hdpi = ImgXdpi;
			engine_c.m_FOTimage_vdpi = ImgYdpi;
			engine_c.m_FOTSmoothParam = (int)SmoothParam;

			engine_c.InitFOTBasicMaskPoints(ref ConfigPosX, ref ConfigPosY);

			// Also sets the mask bytes and their length, which is the only difference from the
			// setter above.
			engine_c.m_FOTMaskFileBin = MaskData;
			engine_c.m_FOTMaskFileBinLength = MaskData.Length;

			isDonut = false;
			if (!isOutline) {
				isDonut = true;
			}
		}

		/// <summary>
		/// Each entry pairs a fixed title with a value. ErrLog.ToString includes the exception
		/// type, message and stack trace, and the image entries come from the fields of the most
		/// recent parse.
		/// </summary>
		private List<TitleAndMessage> createLogMessage(Exception ErrLog,
			int MaskPosPoint_X, int MaskPosPoint_Y,
			int MaskSize_W, int MaskSize_H,
			TraceProcType TraceType, int ColorNum, bool isBackGroundChk)
		{
			return new List<TitleAndMessage>() {
				new TitleAndMessage(ERRORLOG_STRING, ErrLog.ToString()),
				new TitleAndMessage(INPUT_MASK_POS_X, MaskPosPoint_X.ToString()),
				new TitleAndMessage(INPUT_MASK_POS_Y, MaskPosPoint_Y.ToString()),
				new TitleAndMessage(INPUT_MASK_SIZE_X, MaskSize_W.ToString()),
				new TitleAndMessage(INPUT_MASK_SIZE_Y, MaskSize_H.ToString()),
				new TitleAndMessage(INPUT_TRACETYPE, TraceType.ToString()),
				new TitleAndMessage(INPUT_COLOR_NUM, ColorNum.ToString()),
				new TitleAndMessage(INPUT_BACKGROUND_FLAG, isBackGroundChk.ToString()),

				new TitleAndMessage(INPUT_IMAGE_WIDTH, ImgWidth.ToString()),
				new TitleAndMessage(INPUT_IMAGE_HEIGHT, ImgHeight.ToString()),
				new TitleAndMessage(INPUT_IMAGE_DPI_X, ImgXdpi.ToString()),
				new TitleAndMessage(INPUT_IMAGE_DPI_Y, ImgYdpi.ToString())};
		}

		/// <summary>
		/// Logs the eight points as comma-joined lists in place of the mask rectangle; MaskData is
		/// accepted but not written to the log.
		/// </summary>
		private List<TitleAndMessage> createLogMessage(Exception ErrLog, byte[] MaskData,
			float[] ConfigPosX, float[] ConfigPosY,
			SmoothingLevel SmoothParam, bool isOutline)
		{
			return new List<TitleAndMessage>() {
				new TitleAndMessage(ERRORLOG_STRING, ErrLog.ToString()),
				new TitleAndMessage(INPUT_CONFIG_POS_X, string.Join(",", ConfigPosX).ToString()),
				new TitleAndMessage(INPUT_CONFIG_POS_Y, string.Join(",", ConfigPosY).ToString()),
				new TitleAndMessage(INPUT_SMOOTH_PARAM, SmoothParam.ToString()),
				new TitleAndMessage(INPUT_OUTLINE_FLAG, isOutline.ToString()),

				new TitleAndMessage(INPUT_IMAGE_WIDTH, ImgWidth.ToString()),
				new TitleAndMessage(INPUT_IMAGE_HEIGHT, ImgHeight.ToString()),
				new TitleAndMessage(INPUT_IMAGE_DPI_X, ImgXdpi.ToString()),
				new TitleAndMessage(INPUT_IMAGE_DPI_Y, ImgYdpi.ToString())
			};
		}

		// 画像選択ダイアログを表示し，ファイルパスを返却
		public string SelectFile(string gaCategory)
		{
			// Resolves its services on every call instead of keeping them in fields.
			var fileDialogService = Mvx.Resolve<IFileDialogService>();
			var googleAnalyticsService = CDI.Resolve<IGoogleAnalyticsService>();
			var filetype = new List<FileType> { FileType.Jpeg, FileType.Gif, FileType.Png, FileType.Bmp };
			List<string> filePathList = fileDialogService.ShowSelectFileDialog(
				new SelectableFile(SelectableFileSetMode.Individual, filetype),
				false,
				RenveLor.Resources.Strings.Resources.LABEL_SELECT_EXT_IMAGE,
				RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_IMAGE_TRACE_FILE_SELECT);

			// A cancelled or empty selection returns null with no message and no analytics event.
			if (filePathList == null || filePathList.Count == 0) {
				return null;
			}

			// Only the first path is used; an empty first entry shows E12002 and records it under
			// the caller's category.
			string filePath = filePathList.FirstOrDefault();
			if (string.IsNullOrEmpty(filePath)) {
				messageDialogService.ShowError(ErrorCode.E12002);
				googleAnalyticsService.TrackEvent(gaCategory, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E12002.ToString());
				return null;
			}

			var im = new ImageManager(filePath);
			// A null result means the image passed the check; any other value is shown as an
			// ErrorCode and tracked before null is returned.
			var checkResult = im.CheckImageError();
			if (checkResult != null)
			{
				messageDialogService.ShowError((ErrorCode)checkResult);
				googleAnalyticsService.TrackEvent(gaCategory, GoogleAnalyticsConsts.GAAction_Error, checkResult.ToString());
				return null;
			}
			return filePath;
		}

		// PATHからDPIを取得(Mobile)
		public Dpi GetDpi(byte[] imagedata)
		{
			// This and the methods below resolve their service on every call and pass the
			// arguments through unchanged.
			return Mvx.Resolve<IImageService>().GetDpi(imagedata);
		}

		// PATHからバイト配列を取得
		public byte[] GetImageBinData(string path)
		{
			return Mvx.Resolve<IImageTraceService>().ReadImageByteData(path);
		}

		//透過画像データ作成（Mobile）
		public byte[] MakeTransmissionImage(byte[] imagedata, double AlphaRate)
		{
			// AlphaRate is forwarded unchanged; its range is handled by the image service.
			return Mvx.Resolve<IImageService>().MakeTransmissionImage(imagedata, AlphaRate);
		}

		//画像データ横縦取得（Mobile）
		public Point GetImageSize(byte[] imagedata)
		{
			return Mvx.Resolve<IImageService>().GetImageSize(imagedata);
		}

		//端末画面DPI情報取得（Mobile）
		public Dpi GetScreenDpi()
		{
			return Mvx.Resolve<IImageService>().GetScreenDpi();
		}

	}
}
