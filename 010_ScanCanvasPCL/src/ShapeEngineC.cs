/*
 * Bridges the application's shape model (pieces made of paths, paths made of segments of FLine
 * points) and the engine wrappers WrapShapeEngineC, SUnionDivide and ArrangeRhinestone. Callers
 * first set the public fields (m_FPieceArrayList, the offset settings, the image and fine-trace
 * buffers, RhinestoneArrrangeParam) and then call one public operation. Each operation flattens
 * the shapes into cubic Bézier point arrays, calls an engine, and turns the returned points back
 * into SVG path, group or circle elements appended to the caller's list. The arrays are managed
 * geoPointArray structures for union/divide and offset, and CoTaskMem-allocated GEO_TR structures
 * for rhinestones and the fine-trace mask. Figure operations report failure through
 * header.bSuccess and an error code string. Trace operations instead return false and hand back
 * any caught exception.
 */
using FCM.Core;
using ScanCanvas.Rhinestone;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using static ScanCanvas.Rhinestone.RhinestoneManager;

namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// ShapeEngineC(Shape Engine CLR Wrapper Class)
    /// </summary>
    public class ShapeEngineC
    {
        #region メンバ

        #region 内部クラスメンバ
        /// <summary>
        ///  内部クラスメンバ
        /// </summary>

        /// <summary>
        /// パス配列リスト(図形：片)
        /// </summary>
        public List<FPiece> m_FPieceArrayList;

        #endregion

        #region 外部引き渡し用メンバ
        /// <summary>
        /// 外部引き渡し用メンバ
        /// </summary>

        #region オフセット関連
        /// <summary>
        /// オフセットの幅
        /// </summary>
        private double _m_dOffsetSpacing;
        /// <summary>
        /// オフセットの数
        /// </summary>
        private int _m_nOffsetCount;
        /// <summary>
        /// オフセットの方向(外側/内側)
        /// </summary>
        private OffsetDirection _m_OffsetDirection;

        /// <summary>
        /// コーナー処理(円弧/面取り)
        /// </summary>
        private OffsetCornerType _m_OffsetCornerType;

        /// <summary>
        /// 外周のみオフセット
        /// </summary>
        public bool m_OffsetOuteronly;

        /// <summary>
        /// オフセットの幅
        /// </summary>
        public double m_dOffsetSpacing
        {
            get
            {
                return _m_dOffsetSpacing;
            }
            set
            {
                // Clamps the spacing to the range 0.1 to 50 mm, so 0 is stored as 0.1 and 80 is
                // stored as 50. CreateOffsetLineCore later multiplies the stored value by
                // unit_per_mm.
                _m_dOffsetSpacing = Math.Min(50, Math.Max(0.1, value));
            }
        }

        /// <summary>
        /// オフセットの数
        /// </summary>
        public int m_nOffsetCount
        {
            get
            {
                return _m_nOffsetCount;
            }
            set
            {
                // Clamps the count to the range 1 to 20, so 0 becomes 1 and 25 becomes 20.
                _m_nOffsetCount = Math.Min(20, Math.Max(1, value));
            }
        }

        /// <summary>
        /// オフセットの方向
        /// </summary>
        public OffsetDirection m_OffsetDirection
        {
            get
            {
                return _m_OffsetDirection;
            }
            set
            {
                // Relies on Outward and Inward being the lowest and highest enum values. Any
                // out-of-range integer cast to the enum is pulled to the nearer end instead of
                // being stored.
                if (value < OffsetDirection.Outward)
                    _m_OffsetDirection = OffsetDirection.Outward;
                else if (value > OffsetDirection.Inward)
                    _m_OffsetDirection = OffsetDirection.Inward;
                else
                    _m_OffsetDirection = value;
            }
        }

        /// <summary>
        /// オフセットのコーナー処理
        /// </summary>
        public OffsetCornerType m_OffsetCornerType
        {
            get
            {
                return _m_OffsetCornerType;
            }

            set
            {
                // Same clamping as the direction setter, using Round as the lowest value and Bevel
                // as the highest.
                if (value < OffsetCornerType.Round)
                    _m_OffsetCornerType = OffsetCornerType.Round;
                else if (value > OffsetCornerType.Bevel)
                    _m_OffsetCornerType = OffsetCornerType.Bevel;
                else
                    _m_OffsetCornerType = value;
            }
        }
        #endregion

        #region 画像パス化引き渡し用メンバ

        /// <summary>
        /// 画像ファイル(png)のバイナリ
        /// </summary>
        public byte[] m_imageFileBin;

        /// <summary>
        /// 画像ファイル(png)のバイナリのデータ数
        /// </summary>
        public int m_imageByteNum;

        /// <summary>
        /// 入力画像の横幅(単位:pixel)
        /// </summary>
        public int m_input_w;

        /// <summary>
        /// 入力画像の高さ(単位:pixel)
        /// </summary>
        public int m_input_h;

        /// <summary>
        /// マスクのX座標(横方向の左上位置 単位:pixel)
        /// </summary>
        public int m_mask_x;

        /// <summary>
        /// マスクのY座標(横方向の左上位置 単位:pixel)
        /// </summary>
        public int m_mask_y;

        /// <summary>
        /// マスクの横幅(単位:pixel)
        /// </summary>
        public int m_mask_w;

        /// <summary>
        /// マスクの高さ(単位:pixel)
        /// </summary>
        public int m_mask_h;

        /// <summary>
        /// 入力画像の横方向の解像度
        /// </summary>
        public float m_image_hdpi;

        /// <summary>
        /// 入力画像の横方向の解像度
        /// </summary>
        public float m_image_vdpi;

        /// <summary>
        /// 背景を除去する(=1)/除去しない(=0)
        /// </summary>
        public bool m_IsRemoveBG;

        /// <summary>
        /// クラスタ数
        /// </summary>
        public int m_cluster_count;

        /// <summary>
        /// トレースタイプ:0[Single]/1[Double]
        /// </summary>
        public int m_type;

        #endregion

        #region 詳細画像パス化引き渡し用メンバ

        /// <summary>
        /// 詳細画像化対象画像ファイル(png)のバイナリ
        /// </summary>
        public byte[] m_FOTImageFileBin;


        /// <summary>
        /// Byte count passed to the engine together with m_FOTImageFileBin in every fine-trace
        /// call.
        /// </summary>
        public int m_FOTImageFileBinLength;

        /// <summary>
        /// 詳細画像化対象画像の横幅(pix)
        /// </summary>
        public int m_FOTImageWidth;

        /// <summary>
        /// 詳細画像化対象画像の高さ(pix)
        /// </summary>
        public int m_FOTImageHeight;

        /// <summary>
        /// 詳細画像化輪郭
        /// </summary>
        public GEO_TR_FPointArray m_FOTBasicMaskPoints;

        /// <summary>
        /// 詳細画像化対象画像の横方向の解像度
        /// </summary>
        public float m_FOTimage_hdpi;

        /// <summary>
        /// 詳細画像化対象画像の横方向の解像度
        /// </summary>
        public float m_FOTimage_vdpi;

        /// <summary>
        /// 除去オーバーラップギャップ Shift量
        /// </summary>
        public int m_FOTSmoothParam;

        /// <summary>
        /// 詳細画像化対象画像ファイル(png)のバイナリ
        /// </summary>
        public byte[] m_FOTMaskFileBin;

        /// <summary>
        /// Byte count passed to FineObjectTraceAdv together with m_FOTMaskFileBin.
        /// </summary>
        public int m_FOTMaskFileBinLength;

        #endregion

        #region ラインストーン配置パラメーター

        /// <summary>
        /// ラインストーン配置パラメーター
        /// </summary>
        public RhinestoneArrrangementParam RhinestoneArrrangeParam;

        #endregion

        #endregion
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShapeEngineC()
        {
            // The list starts empty. Every figure operation, rhinestone and offset method reads
            // it, and colour lookups for trace results are skipped while it stays empty.
            m_FPieceArrayList = new List<FPiece>();      //図形のパス配列リスト(片)

            // Assigned through the property setters, so the clamping rules also apply to these
            // defaults. CreateOffsetLineCore turns the 5.0 mm default into 5.0 × 100 = 500 units.
            m_dOffsetSpacing = 5.0;                      //オフセットの幅:mm
            m_nOffsetCount = 1;                          //オフセットの数
            m_OffsetDirection = OffsetDirection.Outward; //オフセットの数
            m_OffsetCornerType = OffsetCornerType.Round; //オフセットのコーナー処理
            m_OffsetOuteronly = true;                    //外周のみオフセット
        }

        #endregion

        #region 詳細画像化

        /// <summary>
        /// Builds the closed outline passed as m_FOTBasicMaskPoints to every fine-trace call. It
        /// copies the X and Y arrays pairwise into a CoTaskMem buffer that stays allocated until
        /// FreeFOTBasicMaskPoints is called. Calling it again without freeing replaces the pointer
        /// held in the field.
        /// </summary>
        public void InitFOTBasicMaskPoints(ref float[] pointArrayX, ref float[] pointArrayY)
        {
            m_FOTBasicMaskPoints = new GEO_TR_FPointArray();
            // The point count comes from pointArrayX alone, so pointArrayY must hold at least as
            // many entries, or indexing it throws.
            uint count = (uint)pointArrayX.Length;
            m_FOTBasicMaskPoints.nFPoint = count;
            m_FOTBasicMaskPoints.nAlloc = count;
            // One contiguous unmanaged block sized for every point at the marshalled size of
            // GEO_TR_FPoint. nFPoint and nAlloc both record that count.
            IntPtr allocatedOutsidePaths = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(GEO_TR_FPoint)) * (int)m_FOTBasicMaskPoints.nFPoint);
            m_FOTBasicMaskPoints.pFPoint = allocatedOutsidePaths;
            // The mask outline is always marked closed, whatever the input points are.
            m_FOTBasicMaskPoints.bClosed = 1;

            GEO_TR_FPoint fPoint;
            for (int cou = 0; cou < pointArrayX.Length; cou++)
            {
                fPoint.fX = pointArrayX[cou];
                fPoint.fY = pointArrayY[cou];
                // Copies the struct into the current slot. The pointer then advances by one
                // element size, filling the block in input order.
                Marshal.StructureToPtr(fPoint, allocatedOutsidePaths, false);
                allocatedOutsidePaths += Marshal.SizeOf(typeof(GEO_TR_FPoint));
            }
        }

        /// <summary>
        /// Releases only the point buffer allocated by InitFOTBasicMaskPoints. The struct itself is
        /// a managed value field and needs no freeing.
        /// </summary>
        public void FreeFOTBasicMaskPoints()
        {
            FreeGEOFPointArrayCoTaskMem(ref m_FOTBasicMaskPoints);
        }

        #endregion

        #region メモリ解放処理(内部処理用:C#からop用)
        /// <summary>
        /// メモリ解放処理(FPointArrayArray)
        /// </summary>
        /// <param name="PointArrayArray"></param>
        private void FreeGEOFPointArrayArrayCoTaskMem(ref GEO_TR_FPointArrayArray PointArrayArray)
        {
            // Walks the three-level layout built by ConvFPath2GEOTRFPointArrayArray. pFPointArray
            // is a table of pointers, and each pointer leads to a separately allocated
            // GEO_TR_FPointArray whose pFPoint is its own point buffer.
            IntPtr pPointArrayArray = PointArrayArray.pFPointArray;
            for (int i = 0; i < PointArrayArray.nAlloc; i++)
            {
                IntPtr Nptr = Marshal.ReadIntPtr(pPointArrayArray);
                // Reads the struct back from unmanaged memory so its point buffer can be freed
                // before the struct's own block at Nptr is released.
                GEO_TR_FPointArray PointArray = (GEO_TR_FPointArray)Marshal.PtrToStructure(Nptr, typeof(GEO_TR_FPointArray));
                FreeGEOFPointArrayCoTaskMem(ref PointArray);
                Marshal.FreeCoTaskMem(Nptr);
                pPointArrayArray += Marshal.SizeOf(typeof(IntPtr));
            }
            // The pointer table is freed last, after every entry it points to has been released.
            Marshal.FreeCoTaskMem(PointArrayArray.pFPointArray);
        }

        /// <summary>
        /// メモリ解放処理(FPointArray)
        /// </summary>
        /// <param name="PointArray"></param>
        private void FreeGEOFPointArrayCoTaskMem(ref GEO_TR_FPointArray PointArray)
        {
            // Frees the point buffer only. The caller decides whether the struct holding it lives
            // in unmanaged memory and needs its own free.
            Marshal.FreeCoTaskMem(PointArray.pFPoint);
        }

        #endregion

        #region 画像パス化(Trace)呼出　(単体)
        //>>************************************
        // 機能　：画像パス化/プレビュー機能
        // 引数　：previewData...プレビュー画像データ
        // 　　　　preview...true:プレビューする、false:プレビューしない
        // 　　　　IsPng...プレビュー出力ファイル形式(Png対応:true, Jpeg対応:false)
        // 戻り値：true:正常取得、false:異常発生
        //<<************************************
        public bool ImageTracePreviewInterFace(out byte[] previewData, bool preview, bool IsPng, ref Exception ExErr)
        {
            // Runs the trace engine on the m_image… fields only to obtain a preview image. On
            // success the preview bytes are copied into a managed array and the native buffer is
            // released. The traced regions filled into Paths are not converted to SVG elements
            // here.
            TraceRegionsSet Paths = new TraceRegionsSet();
            int ErrNo = 0;

            bool success = false;
            PreviewData prvData = new PreviewData();
            try
            {
                // ErrNo is filled by the engine but never read here. Both Paths and prvData are
                // outputs allocated on the native side.
                int iRet = WrapShapeEngineC.ImageTrace(
                                  m_imageFileBin, m_imageByteNum, m_input_w, m_input_h, m_mask_x, m_mask_y, m_mask_w, m_mask_h, m_image_hdpi, m_image_vdpi, m_IsRemoveBG, m_cluster_count, m_type,
                                  ref ErrNo, ref Paths, ref prvData, preview, IsPng);
                // Only a return value of 1 counts as success, and any other code yields a null
                // previewData.
                if (1 == iRet)
                {
                    // トレースプレビュー画像
                    int nSizeTrm = (int)prvData.nData;
                    // nData is the preview's byte length. The native bytes are copied into managed
                    // memory so the native buffer can be released straight away.
                    previewData = new byte[nSizeTrm];
                    Marshal.Copy(prvData.pPreviewData, previewData, 0, nSizeTrm);
                    // メモリ解放
                    Marshal.FreeCoTaskMem(prvData.pPreviewData);
                    success = true;
                }
                else
                {
                    previewData = null;
                    success = false;
                }
            }
            catch(Exception ex)
            {
                previewData = null;
                success = false;
                // ExErr is written only when an exception is caught. On the other paths it keeps
                // whatever the caller passed in.
                ExErr = ex;
            }
            return success;
        }

        //>>************************************
        // 機能　：画像パス化メイン処理
        // 引数　：Elems...プレビュー画像Path文字列情報
        // 　　　　preview...true:プレビューする、false:プレビューしない
        // 　　　　IsPng...プレビュー出力ファイル形式(Png対応:true, Jpeg対応:false)
        // 戻り値：true:正常取得、false:異常発生
        //<<************************************
        public bool ImageTraceInterFace(ref List<SVGPathAttr> Elems, bool preview, bool IsPng, ref Exception ExErr)
        {
            // Traces the same m_image… inputs as the preview method but keeps the result. Each
            // traced region becomes one SVGPathAttr appended to Elems through
            // ConvTraceRegionsSet2SVGPathString.
            TraceRegionsSet Paths = new TraceRegionsSet();
            int ErrNo = 0;

            bool success;
            PreviewData prvData = new PreviewData();
            try
            {
                int iRet = WrapShapeEngineC.ImageTrace(
                                  m_imageFileBin, m_imageByteNum, m_input_w, m_input_h, m_mask_x, m_mask_y, m_mask_w, m_mask_h, m_image_hdpi, m_image_vdpi, m_IsRemoveBG, m_cluster_count, m_type,
                                  ref ErrNo, ref Paths, ref prvData, preview, IsPng);
                // On success the region tree is converted before it is freed. The conversion reads
                // the native memory directly, so its order relative to the cleanup matters.
                if (1 == iRet)
                {
                    // FPOINT → SVGPathString
                    ConvTraceRegionsSet2SVGPathString(ref Paths, ref Elems);
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception ex)
            {
                success = false;
                ExErr = ex;
            }
            // ×メモリ解放うまく呼べない
            FreeTraceRegionsSetCoTaskMem(ref Paths);
            // This cleanup sits after the try/catch, so the trace tree and the preview buffer are
            // released whether the trace succeeded, failed or threw.
            Marshal.FreeCoTaskMem(prvData.pPreviewData);
            return success;
        }

        #endregion

        #region 画像パス化(FineObjectTrace)呼出
        public bool EnhanceImageTracePreviewInterFace(out byte[] previewData, bool donut, ref bool ProcResult, ref Exception ExErr)
        {
            // Fine-trace preview. It sends the m_FOT… image, its dpi values, the outline from
            // InitFOTBasicMaskPoints and m_FOTSmoothParam to FineObjectTrace with preview enabled,
            // then copies the returned preview bytes like ImageTracePreviewInterFace does.
            TraceRegionsSet Paths = new TraceRegionsSet();
            PreviewData prvData = new PreviewData();

            bool success;
            try
            {
                // Height comes before width and vertical dpi before horizontal dpi in this
                // argument list. The literal true requests a preview, and ProcResult is written by
                // the engine and handed back to the caller unchanged.
                int iRet = WrapShapeEngineC.FineObjectTrace(
                                  m_FOTImageFileBin, m_FOTImageFileBinLength, m_FOTImageHeight, m_FOTImageWidth, m_FOTimage_vdpi, m_FOTimage_hdpi, m_FOTBasicMaskPoints,
                                  true, ref Paths, ref prvData, donut, m_FOTSmoothParam, ref ProcResult);
                if (1 == iRet)
                {
                    // トレースプレビュー画像
                    int nSizeTrm = (int)prvData.nData;
                    previewData = new byte[nSizeTrm];
                    Marshal.Copy(prvData.pPreviewData, previewData, 0, nSizeTrm);
                    // メモリ解放
                    Marshal.FreeCoTaskMem(prvData.pPreviewData);
                    success = true;
                }
                else
                {
                    previewData = null;
                    success = false;
                }
            }
            catch (Exception ex)
            {
                previewData = null;
                ExErr = ex;
                success = false;
            }
            return success;
        }

        public bool EnhanceImageTraceAdvancePreviewInterFace(out byte[] previewData, bool donut, ref bool ProcResult, ref Exception ExErr)
        {
            // Same as EnhanceImageTracePreviewInterFace, except that it calls FineObjectTraceAdv,
            // which also receives the mask image bytes in m_FOTMaskFileBin.
            TraceRegionsSet Paths = new TraceRegionsSet();
            PreviewData prvData = new PreviewData();

            bool success;
            try
            {
                // The mask buffer and its length follow the image buffer and its length, and the
                // remaining arguments keep the same order as in FineObjectTrace.
                int iRet = WrapShapeEngineC.FineObjectTraceAdv(
                                  m_FOTImageFileBin, m_FOTMaskFileBin, m_FOTImageFileBinLength, m_FOTMaskFileBinLength, m_FOTImageHeight, m_FOTImageWidth, m_FOTimage_vdpi, m_FOTimage_hdpi, m_FOTBasicMaskPoints,
                                  true, ref Paths, ref prvData, donut, m_FOTSmoothParam, ref ProcResult);
                if (1 == iRet)
                {
                    // トレースプレビュー画像
                    int nSizeTrm = (int)prvData.nData;
                    previewData = new byte[nSizeTrm];
                    Marshal.Copy(prvData.pPreviewData, previewData, 0, nSizeTrm);
                    // メモリ解放
                    Marshal.FreeCoTaskMem(prvData.pPreviewData);
                    success = true;
                }
                else
                {
                    previewData = null;
                    success = false;
                }
            }
            catch (Exception ex)
            {
                previewData = null;
                ExErr = ex;
                success = false;
            }
            return success;
        }

        public bool EnhanceImageTraceInterFace(ref List<SVGPathAttr> Elems, byte[] maskImage, bool donut, ref bool ProcResult, ref Exception ExErr)
        {
            // Runs FineObjectTraceAdv without a preview and converts the traced regions into SVG
            // paths appended to Elems. It uses the m_FOT… fields for both the image and the mask.
            TraceRegionsSet Paths = new TraceRegionsSet();
            PreviewData prvData = new PreviewData();

            bool success;
            try
            {
                // The literal false turns the preview off. The native preview buffer is still
                // freed afterwards in case the engine filled it.
                int iRet = WrapShapeEngineC.FineObjectTraceAdv(
                                  m_FOTImageFileBin, m_FOTMaskFileBin, m_FOTImageFileBinLength, m_FOTMaskFileBinLength, m_FOTImageHeight, m_FOTImageWidth, m_FOTimage_vdpi, m_FOTimage_hdpi, m_FOTBasicMaskPoints,
                                  false, ref Paths, ref prvData, donut, m_FOTSmoothParam, ref ProcResult);
                // Success needs both a return value of 1 and ProcResult left false by the engine.
                // If the engine sets ProcResult, nothing is appended even though the call returned
                // 1.
                if (1 == iRet && ProcResult == false)
                {
                    // FPOINT → SVGPathString
                    ConvTraceRegionsSet2SVGPathString(ref Paths, ref Elems);
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception ex)
            {
                ExErr = ex;
                success = false;
            }
            // ×メモリ解放うまく呼べない
            FreeTraceRegionsSetCoTaskMem(ref Paths);
            // As in ImageTraceInterFace, the trace tree and preview buffer are released after the
            // try/catch on every outcome.
            Marshal.FreeCoTaskMem(prvData.pPreviewData);
            return success;
        }

        #endregion

        #region ラインストーン配置

        #region ラインストーン配置パスデータ取得処理
        //>>***********************************-
        // 機能　：ラインストーン配置
        //        下位階層から呼び出す     
        // 引数　：rtSVGCommandHeader...処理結果OK/NG
        // 　　　　Elems...ラインストーン配置データ        
        // 戻り値：無し
        //<<***********************************-
        public void CreateRhinestoneData(ref SVGCommandHeader header, ref List<SVGElement> Elems)
        {
            // Places rhinestones for every path of every piece in m_FPieceArrayList, appending one
            // circle element per placed stone to Elems. header.bSuccess is only ever cleared here,
            // so the caller must set it beforehand.
            foreach (FPiece Piece in m_FPieceArrayList)
            {
                for (int cou = 0; cou < Piece.m_FPathArrayList.Count; cou++)
                {
                    FPath Path = Piece.m_FPathArrayList[cou];
                    // A failing path does not stop the loop. The message therefore reflects the
                    // last failing path, and stones from the successful paths are still appended.
                    int iRetCor = ArrangeRhinestoneCore(ref Path, ref Elems);
                    if (iRetCor != 0)
                    {
                        // 処理失敗
                        header.bSuccess = false;
                        // Result 1 means a fill pattern was requested for a path with an open
                        // segment, and it maps to ErrS05. Result 2 means any other failure and
                        // maps to ErrS07.
                        if (iRetCor == 1)
                        {
                            header.message = "ErrS05";
                        }
                        else
                        {
                            header.message = "ErrS07";
                        }
                    }
                }
            }
        }

        //>>***********************************-
        // 機能　：ラインストーン配置
        //        ラインストーン配置データ取得     
        // 引数　：FPath...PATHデータ
        //        Elems...ラインストーン配置データ
        // 戻り値：0：正常、1：ラインが閉じないと作成不可、2：異常
        //<<***********************************-
        private int ArrangeRhinestoneCore(ref FPath Path, ref List<SVGElement> Elems)
        {
            // Converts one FPath to the unmanaged three-level point layout, runs the placement
            // routine chosen by RhinestoneArrrangeParam.ArrangeType, and appends one SVGCircleAttr
            // per returned point. It returns 0 on success, 1 when a fill pattern meets an open
            // path, and 2 when the engine fails or no case matches.
            int ret = 0;
            GEO_TR_FPointArrayArray pSrcFPathArray;
            pSrcFPathArray = new GEO_TR_FPointArrayArray();
            GEO_TR_FPointArray Ret_FPointArray;
            Ret_FPointArray = new GEO_TR_FPointArray();

            // 引渡しパス情報
            int iRet = ConvFPath2GEOTRFPointArrayArray(ref Path, ref pSrcFPathArray);

            // 配置方法による分岐
            int iRetA = 0;
            // iRet comes from the conversion above. It is 1 only when every segment of the path is
            // closed, and the fill patterns below require that.
            switch (this.RhinestoneArrrangeParam.ArrangeType)
            {
                case RhinestoneManager.ArrangementPatterns.AlongLine:
                    // Placement along the line runs whether or not the path is closed, using the
                    // stone diameter and the along-line spacing.
                    iRetA = WrapShapeEngineC.ArrangeRhinestoneAlongPath(ref pSrcFPathArray, this.RhinestoneArrrangeParam.RhinestoneDiameter, this.RhinestoneArrrangeParam.AlongLineSpacing, ref Ret_FPointArray);
                    break;
                case RhinestoneManager.ArrangementPatterns.LatticeFill:
                    // Lattice, contour, circular and fit fills all check the closed flag first. If
                    // it is not set they skip the engine call and report 1.
                    if (iRet == 1)
                    {
                        // A zero-initialised point is passed for the engine's ref point parameter.
                        // Its value after the call is not read.
                        GEO_TR_FPoint dummy;
                        dummy = new GEO_TR_FPoint();
                        iRetA = WrapShapeEngineC.ArrangeRhinestoneByLatticeFill(ref pSrcFPathArray, this.RhinestoneArrrangeParam.RhinestonOffsetSpacing, this.RhinestoneArrrangeParam.RhinestoneOffsetDirectionValue, this.RhinestoneArrrangeParam.RhinestoneDiameter
                                                                               , this.RhinestoneArrrangeParam.LatticeFillXSpacing, this.RhinestoneArrrangeParam.LatticeFillYSpacing, this.RhinestoneArrrangeParam.LatticeFillDirAngle, this.RhinestoneArrrangeParam.LatticeFillSlantAngle
                                                                               , ref dummy
                                                                               , ref Ret_FPointArray);
                    }
                    else
                    {
                        // Setting ret here keeps it at 1 later, because the error branch below
                        // only overwrites ret when it is still 0.
                        ret = 1;    // パス非閉塞
                        iRetA = 0;
                    }
                    break;
                case RhinestoneManager.ArrangementPatterns.ContourFill:
                    if (iRet == 1)
                    {
                        iRetA = WrapShapeEngineC.ArrangeRhinestoneByContourFill(ref pSrcFPathArray, this.RhinestoneArrrangeParam.RhinestonOffsetSpacing, this.RhinestoneArrrangeParam.RhinestoneOffsetDirectionValue, this.RhinestoneArrrangeParam.RhinestoneDiameter
                                                                               , this.RhinestoneArrrangeParam.ContFillXSpacing, this.RhinestoneArrrangeParam.ContFillYSpacing
                                                                               , ref Ret_FPointArray);
                    }
                    else
                    {
                        ret = 1;    // パス非閉塞
                        iRetA = 0;
                    }
                    break;
                case RhinestoneManager.ArrangementPatterns.CircularFill:
                    if (iRet == 1)
                    {
                        GEO_TR_FPoint dummy;
                        dummy = new GEO_TR_FPoint();
                        iRetA = WrapShapeEngineC.ArrangeRhinestoneByConcentricCircleFill(ref pSrcFPathArray, this.RhinestoneArrrangeParam.RhinestonOffsetSpacing, this.RhinestoneArrrangeParam.RhinestoneOffsetDirectionValue, this.RhinestoneArrrangeParam.RhinestoneDiameter
                                                                                        , this.RhinestoneArrrangeParam.CircleFillSpacing, this.RhinestoneArrrangeParam.CircleFillStep, this.RhinestoneArrrangeParam.CircleFillStartAngle
                                                                                        , ref dummy
                                                                                        , ref Ret_FPointArray);
                    }
                    else
                    {
                        ret = 1;    // パス非閉塞
                        iRetA = 0;
                    }
                    break;
                case RhinestoneManager.ArrangementPatterns.FitFill:
                    if (iRet == 1)
                    {
                        GEO_TR_FPoint dummy;
                        dummy = new GEO_TR_FPoint();
                        iRetA = WrapShapeEngineC.ArrangeRhinestoneByFitFill(ref pSrcFPathArray, this.RhinestoneArrrangeParam.RhinestonOffsetSpacing, this.RhinestoneArrrangeParam.RhinestoneOffsetDirectionValue, this.RhinestoneArrrangeParam.RhinestoneDiameter
                                                                               , this.RhinestoneArrrangeParam.FitFillXSpacing, this.RhinestoneArrrangeParam.FitFillYSpacing, this.RhinestoneArrrangeParam.FitFillDirAngle
                                                                               , ref dummy
                                                                               , ref Ret_FPointArray);
                    }
                    else
                    {
                        ret = 1;    // パス非閉塞
                        iRetA = 0;
                    }
                    break;

                // 2023.11.28 穴あけ機能追加
                case RhinestoneManager.ArrangementPatterns.Pierce:
                    // Piercing reuses the along-line routine with the pierce diameter and spacing,
                    // so it also accepts open paths.
                    iRetA = WrapShapeEngineC.ArrangeRhinestoneAlongPath(ref pSrcFPathArray, this.RhinestoneArrrangeParam.PierceDiameter, this.RhinestoneArrrangeParam.PierceSpacing, ref Ret_FPointArray);
                    break;
            }

            // The engine's return value 1 marks success. Any other value, including the 0 left by
            // a skipped fill or an unmatched ArrangeType, goes to the error branch.
            if (iRetA == 1)
            {
                SVGGroupAttr group = new SVGGroupAttr();

                double dia = this.RhinestoneArrrangeParam.RhinestoneRadius;
                int nSize = this.RhinestoneArrrangeParam.RhinestoneSizeSS;
                // For piercing, both the circle radius and the size value come from the static
                // PierceSizeSS, not from the per-instance rhinestone radius and size.
                if (this.RhinestoneArrrangeParam.ArrangeType == RhinestoneManager.ArrangementPatterns.Pierce)
                {
                    dia = RhinestoneArrrangementParam.PierceSizeSS;
                    nSize = RhinestoneArrrangementParam.PierceSizeSS;
                }

                // 任意
                IntPtr allocatedOutsidePaths = Ret_FPointArray.pFPoint;
                // Reads the returned points straight from the engine's unmanaged buffer, advancing
                // by one GEO_TR_FPoint per stone.
                for (int cou = 0; cou < Ret_FPointArray.nFPoint; cou++)
                {
                    GEO_TR_FPoint Output = (GEO_TR_FPoint)Marshal.PtrToStructure(allocatedOutsidePaths, typeof(GEO_TR_FPoint));
                    allocatedOutsidePaths += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                    SVGCircleAttr point = new SVGCircleAttr();
                    point.cx = Output.fX;
                    point.cy = Output.fY;
                    point.r = dia;
                    point.ss = nSize;

                    point.fill_color = Path.m_PathAtrb.m_strFillColor;
                    point.stroke_color = Path.m_PathAtrb.m_strStrokeColor;
                    // The en-US culture keeps the decimal separator a period in the SVG attribute,
                    // whatever the machine's locale.
                    point.stroke_width = Path.m_PathAtrb.m_dStrokeWidth.ToString(new CultureInfo("en-US"));
                    Elems.Add(point);
                }
            }
            else
            {
                if (ret == 0)
                {
                    // Reached only when ret is still 0, so an engine failure becomes 2 without
                    // hiding an earlier open-path result.
                    ret = 2;    // 処理エラー
                }
            }
            // Both the input layout and the engine's result buffer are released on every path.
            // When no engine call ran, pFPoint is still the default zero pointer, which
            // FreeCoTaskMem ignores.
            FreeGEOFPointArrayArrayCoTaskMem(ref pSrcFPathArray);
            FreeGEOFPointArrayCoTaskMem(ref Ret_FPointArray);
            return ret;
        }
        #endregion

        #endregion ラインストーン配置

        #region オフセットライン描画
        //>>***********************************-
        // 機能　：オフセットライン描画
        // 引数　：Elems...オフセットパスデータ
        // 戻り値：無し
        //<<***********************************-
        public void CreateOffsetLine(ref SVGCommandHeader header, ref List<SVGElement> Elems)
        {
            // Offsets every piece in turn, appending the offset outlines to Elems. As with the
            // rhinestone method it only ever clears header.bSuccess, and the message ends up
            // describing the last failing piece.
            for (int cou = 0; cou < m_FPieceArrayList.Count; cou++)
            {
                FPiece Piece = m_FPieceArrayList[cou];
                int iRetCor = CreateOffsetLineCore(ref Piece, ref Elems);
                // Core result 1 (an open path) maps to ErrS06 and result 2 (an engine error) maps
                // to ErrS13. A result of 0 leaves the header untouched.
                if (iRetCor == 1)
                {
                    // 処理失敗
                    header.bSuccess = false;
                    header.message = "ErrS06";
                }
                else if (iRetCor == 2)
                {
                    // 処理失敗
                    header.bSuccess = false;
                    header.message = "ErrS13";
                }
            }
        }

        //>>***********************************-
        // 機能　：オフセットライン描画
        //        オフセットデータ取得     
        // 引数　：FPath...PATHデータ
        //        Elems...オフセットパスデータ
        // 戻り値：0：正常、1：ラインが閉じないと作成不可、2：異常
        //<<***********************************-
        private int CreateOffsetLineCore(ref FPiece Piece, ref List<SVGElement> Elems)
        {
            // Offsets each path of the piece separately, using the m_Offset… settings, and appends
            // the converted results through ConvFPointArrayArray2SVGPathString. It returns 0, 1 or
            // 2 as the header comment describes.
            int ret = 0;
            geoPointArray.geoFPointArrayArray pSrcFPathArray, pRetFPathArray;
            pSrcFPathArray = new geoPointArray.geoFPointArrayArray();
            pRetFPathArray = new geoPointArray.geoFPointArrayArray();
            for (int cou = 0; cou < Piece.m_FPathArrayList.Count; cou++)
            {
                FPath Path = Piece.m_FPathArrayList[cou];
                // The same source struct is overwritten for each path. The closed flag this
                // converter returns is ignored, and closure is judged by the engine's return value
                // instead.
                ConvFPath2GEOFPointArrayArray(ref Path, ref pSrcFPathArray);
                int OnlyblnOuter;
                if (m_OffsetOuteronly) OnlyblnOuter = 1; else OnlyblnOuter = 0;
                // Example: with the default 5.0 mm spacing and 100 units per mm the engine
                // receives 500.
                double OffsetSpacingUnit = m_dOffsetSpacing * unit_per_mm;      // <-NOTICE! mm → Unit
                int OffsetCount = m_nOffsetCount;
                int bln2;
                // The engine takes plain ints: 1 for outward and 0 for inward, and below, 0 for
                // round corners and 1 for anything else.
                if (m_OffsetDirection == OffsetDirection.Outward)
                    bln2 = 1;
                else
                    bln2 = 0;
                int CornerType;
                if (m_OffsetCornerType == OffsetCornerType.Round)
                    CornerType = 0;
                else
                    CornerType = 1;
                // A return of 1 means offsets were produced, 0 means the path was not closed, and
                // -1 means an error. Any other value leaves ret unchanged.
                int iRetBeziInter = ArrangeRhinestone.CreateOffsetLine(pSrcFPathArray, OnlyblnOuter, OffsetSpacingUnit, OffsetCount, bln2, CornerType, ref pRetFPathArray);
                if (iRetBeziInter == 1)
                {
                    /* ConvFPointArray2SVGPathString() ではなく、ConvFPointArrayArray2SVGPathString() を呼ぶこと !! */
                    ConvFPointArrayArray2SVGPathString(ref pRetFPathArray, Path.m_PathAtrb.m_strStrokeColor, Path.m_PathAtrb.m_strFillColor, Path.m_PathAtrb.m_dStrokeWidth, Path.m_PathAtrb.m_bNeedAdjustScan, ref Elems, false);
                }
                else if (iRetBeziInter == 0)
                {
                    ret = 1;    // パス非閉塞
                }
                else if (iRetBeziInter == -1)
                {
                    ret = 2;
                }
            }
            // A later successful path never resets ret, so the value returned is the code of the
            // last failing path, or 0 if none failed.
            return ret;
        }

        #endregion

        #region 図形編集

        #region 除：重なり部分非表示

        public void RemoveOverlapRegions(ref SVGCommandHeader header, ref List<SVGPathAttr> Elems)
        {
            // Runs the remove-overlap operation on all pieces and, on success, appends one path
            // element per returned region group, with every region of the group joined into that
            // element.
            UDRegionsSet pRetPathsSet = new UDRegionsSet();
            int pAdditionalInfo = 0;
            // The pieces are converted to managed Bézier arrays on the fly. The engine returns 1
            // on success and may put extra detail in pAdditionalInfo.
            int ret = SUnionDivide.CreateUDPathsRemoveOverlap(ConvFPieceArray2UDPathsSet(ref m_FPieceArrayList), 0, ref pRetPathsSet, ref pAdditionalInfo);
            if (ret == 1)
            {
                // 除：重なり部分非表示処理成功
                ConvUDRegionsSet2SVGPathString_Type1(pRetPathsSet, ref Elems);
            }
            else
            {
                // 除：重なり部分非表示処理失敗
                header.bSuccess = false;

                // An additional-info value of 3 gets its own code, ErrS12. Every other failure is
                // reported as ErrS07.
                if (pAdditionalInfo == 3) // ×ハードコード調整用,閉塞図形選択エラー
                {
                    header.message = "ErrS12";
                }
                else
                {
                    header.message = "ErrS07";
                }
            }
        }
        #endregion

        #region 除：重複描画部分作成

        public void SubtractRegions(ref SVGCommandHeader header, ref List<SVGPathAttr> Elems)
        {
            // Calls the same remove-overlap engine as RemoveOverlapRegions. The difference is the
            // output: Type3 conversion keeps only the region group whose id is 0.
            UDRegionsSet pRetPathsSet = new UDRegionsSet();
            int pAdditionalInfo = 0;
            int ret = SUnionDivide.CreateUDPathsRemoveOverlap(ConvFPieceArray2UDPathsSet(ref m_FPieceArrayList), 0, ref pRetPathsSet, ref pAdditionalInfo);
            if (ret == 1)
            {
                // 除：重複描画部分作成処理成功
                ConvUDRegionsSet2SVGPathString_Type3(ref pRetPathsSet, ref Elems);
            }
            else
            {
                // 除：重複描画部分作成処理失敗
                header.bSuccess = false;

                if (pAdditionalInfo == 3) // ×ハードコード調整用,閉塞図形選択エラー
                {
                    header.message = "ErrS12";
                }
                else
                {
                    header.message = "ErrS07";
                }
            }
        }
        #endregion

        #region 除：非重複ベース作成

        public void UnionRegions(ref SVGCommandHeader header, ref List<SVGPathAttr> Elems)
        {
            // Runs the union engine on all pieces and converts the result the same way as
            // RemoveOverlapRegions, one element per region group.
            UDRegionsSet pRetPathsSet = new UDRegionsSet();
            int pAdditionalInfo = 0;
            int ret = SUnionDivide.CreateUDPathsUnion(ConvFPieceArray2UDPathsSet(ref m_FPieceArrayList), 0, ref pRetPathsSet, ref pAdditionalInfo);
            if (ret == 1)
            {
                // 除：非重複ベース作成成功
                ConvUDRegionsSet2SVGPathString_Type1(pRetPathsSet, ref Elems);
            }
            else
            {
                // 除：非重複ベース作成失敗
                header.bSuccess = false;

                if (pAdditionalInfo == 3) // ×ハードコード調整用,閉塞図形選択エラー
                {
                    header.message = "ErrS12";
                }
                else
                {
                    header.message = "ErrS07";
                }
            }
        }
        #endregion

        #region 除：重なり部分分割
        public void DivideRegions(ref SVGCommandHeader header, ref List<SVGPathAttr> Elems)
        {
            // Runs the divide engine and converts with Type2, so each region becomes its own path
            // element instead of being merged per group.
            UDRegionsSet pRetPathsSet = new UDRegionsSet();
            int pAdditionalInfo = 0;
            int ret = SUnionDivide.CreateUDPathsDivide(ConvFPieceArray2UDPathsSet(ref m_FPieceArrayList), 0, ref pRetPathsSet, ref pAdditionalInfo);
            if (ret == 1)
            {
                // 除：重なり部分分割成功
                ConvUDRegionsSet2SVGPathString_Type2(ref pRetPathsSet, ref Elems);
            }
            else
            {
                // 除：重なり部分分割失敗
                header.bSuccess = false;

                if (pAdditionalInfo == 3) // ×ハードコード調整用,閉塞図形選択エラー
                {
                    header.message = "ErrS12";
                }
                else
                {
                    header.message = "ErrS07";
                }
            }
        }
        #endregion

        #region フォーマット変換 内部呼出し用

        // FPiece配列 → UDPathsSet
        private UDPathsSet ConvFPieceArray2UDPathsSet(ref List<FPiece> PieceArrayList)
        {
            // Builds one UDPaths entry per piece, in list order, as managed arrays. An empty piece
            // list gives nPaths 0 and an empty array.
            UDPathsSet Ret_UDPathsSet = new UDPathsSet();
            Ret_UDPathsSet.nPaths = PieceArrayList.Count;
            Ret_UDPathsSet.nAlloc = Ret_UDPathsSet.nPaths;

            List<UDPaths> c = new List<UDPaths>();
            for (int cou = 0; cou < PieceArrayList.Count; cou++)
            {
                UDPaths Tmp = ConvFPiece2UDPaths(PieceArrayList[cou]);
                c.Add(Tmp);
            }
            Ret_UDPathsSet.pPaths = c.ToArray();

            return Ret_UDPathsSet;
        }

        // FPiece → UDPaths
        private static UDPaths ConvFPiece2UDPaths(FPiece FPiece)
        {
            // Flattens every segment of every path in the piece into a single UDPath list, so path
            // boundaries within a piece are not kept. Example: paths with 2 and 1 segments give
            // nPath = 3.
            UDPaths Ret_UDPaths = new UDPaths();
            Ret_UDPaths.nPath = 0;
            foreach (FPath Dummy in FPiece.m_FPathArrayList)
            {
                Ret_UDPaths.nPath += Dummy.m_SegmentArrayList.Count;
            }
            Ret_UDPaths.nAlloc = Ret_UDPaths.nPath;

            List<UDPath> c = new List<UDPath>();
            foreach (FPath FPath in FPiece.m_FPathArrayList)
            {
                for (int cou = 0; cou < FPath.m_SegmentArrayList.Count; cou++)
                {
                    FSegment pSeg = FPath.m_SegmentArrayList[cou];
                    UDPath pUDPath = new UDPath();

                    // FSegment → UDPath
                    ConvFSegment2UDPath(pSeg, ref pUDPath);
                    c.Add(pUDPath);
                }
            }
            Ret_UDPaths.pPath = c.ToArray();

            return Ret_UDPaths;
        }

        // FSegment → UDPath
        private static void ConvFSegment2UDPath(FSegment Seg, ref UDPath UDPath)
        {
            // Only the Bézier points are filled in, and the auxiliary info is left null for the
            // engine.
            ConvFSegment2PointArray(Seg, ref UDPath.BezPath);
            UDPath.pAuxInfo = null;
        }

        // FPathの変換 FPath → FPointArrayArray
        private int ConvFPath2GEOFPointArrayArray(ref FPath Path, ref geoPointArray.geoFPointArrayArray PointArrayArray)
        {
            // Managed counterpart of ConvFPath2GEOTRFPointArrayArray. It creates one point array
            // per segment, and the arrays are released by the garbage collector rather than by a
            // Free helper.
            PointArrayArray.pFPointArray = new geoPointArray.geoFPointArray[Path.m_SegmentArrayList.Count];
            PointArrayArray.nFPointArray = Path.m_SegmentArrayList.Count;
            PointArrayArray.nAlloc = PointArrayArray.nFPointArray;
            // Starts as closed (1) and drops to 0 as soon as any segment is open. All segments are
            // still converted either way.
            int ret = 1;

            for (int cou = 0; cou < Path.m_SegmentArrayList.Count; cou++)
            {
                FSegment Seg = Path.m_SegmentArrayList[cou];
                if (Seg.m_bOpen == true)
                {
                    ret = 0;
                }
                geoPointArray.geoFPointArray PointArray = new geoPointArray.geoFPointArray();
                ConvFSegment2PointArray(Seg, ref PointArray);
                PointArrayArray.pFPointArray[cou] = PointArray;
            }
            return ret;
        }

        // FPathの変換 FPath → GEOTRFPointArrayArray
        private int ConvFPath2GEOTRFPointArrayArray(ref FPath Path, ref GEO_TR_FPointArrayArray PointArrayArray)
        {
            // Allocates a CoTaskMem table of one pointer per segment. Each entry points to its own
            // CoTaskMem GEO_TR_FPointArray struct, whose point buffer ConvFSegment2TRPointArray
            // allocates. FreeGEOFPointArrayArrayCoTaskMem expects exactly this layout.
            IntPtr allocatedOutsidePaths = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)) * Path.m_SegmentArrayList.Count);
            PointArrayArray.pFPointArray = allocatedOutsidePaths;
            PointArrayArray.nFPointArray = (uint)Path.m_SegmentArrayList.Count;
            PointArrayArray.nAlloc = PointArrayArray.nFPointArray;
            int ret = 1;

            GEO_TR_FPointArray Ret_Pat;
            Ret_Pat = new GEO_TR_FPointArray();

            for (int cou = 0; cou < Path.m_SegmentArrayList.Count; cou++)
            {
                FSegment Seg = Path.m_SegmentArrayList[cou];
                if (Seg.m_bOpen == true)
                {
                    ret = 0;
                }
                // Ret_Pat is reused on every pass. StructureToPtr copies its current contents,
                // including the new point-buffer pointer, into the freshly allocated block, so
                // earlier entries are not affected.
                ConvFSegment2TRPointArray(ref Seg, ref Ret_Pat);

                IntPtr allocatedRetPath = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(GEO_TR_FPointArray)));
                Marshal.StructureToPtr(Ret_Pat, allocatedRetPath, false);
                Marshal.WriteIntPtr(allocatedOutsidePaths, allocatedRetPath);
                allocatedOutsidePaths += Marshal.SizeOf(typeof(IntPtr));
            }
            return ret;
        }

        // FSegment → TRPointArray
        private void ConvFSegment2TRPointArray(ref FSegment Seg, ref GEO_TR_FPointArray PointArray)
        {
            // Writes the segment as a flat cubic Bézier list. Each curve contributes its start
            // point and two control points, and an open segment adds its final end point.
            bool bln = (Seg.m_bOpen ? false : true);
            int n = Seg.m_FLineArrayList.Count - 1;
            // n is the number of curves, with the first FLine supplying only the start point.
            // Example: 4 FLines give n = 3, which is 9 points when closed and 10 when open. A
            // closed array omits the final end point because it equals the start.
            PointArray.nFPoint = (uint)(bln ? 3 * n : 3 * n + 1);
            PointArray.nAlloc = PointArray.nFPoint;
            IntPtr allocatedOutsidePaths = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(GEO_TR_FPoint)) * (int)PointArray.nFPoint);
            PointArray.pFPoint = allocatedOutsidePaths;
            PointArray.bClosed = (bln ? 1 : 0);
            GEO_TR_FPoint p0 = new GEO_TR_FPoint();
            GEO_TR_FPoint p1 = new GEO_TR_FPoint();
            GEO_TR_FPoint p2 = new GEO_TR_FPoint();
            GEO_TR_FPoint p3 = new GEO_TR_FPoint();

            // Only the end point of the first FLine is used, as the start of the first curve. The
            // loop then begins at index 1.
            FLine Line = Seg.m_FLineArrayList[0];
            p0.fX = (float)dot2unit(Line.m_EndFPoint.m_fX); //座標変換(dot->unit)
            p0.fY = (float)dot2unit(Line.m_EndFPoint.m_fY); //座標変換(dot->unit)

            for (int cou = 1; cou < Seg.m_FLineArrayList.Count; cou++)
            {
                Line = Seg.m_FLineArrayList[cou];
                p3.fX = (float)dot2unit(Line.m_EndFPoint.m_fX);   //座標変換(dot->unit)
                p3.fY = (float)dot2unit(Line.m_EndFPoint.m_fY);   //座標変換(dot->unit)
                // Line type 0 is a straight line. Its control points are set equal to its
                // endpoints, which the SVG writer later turns back into an L command.
                if (Line.m_nLineType == 0)
                {
                    p1 = p0;
                    p2 = p3;
                }
                else
                {
                    p1.fX = (float)dot2unit(Line.m_PrevCtrlFPoint.m_fX);  //座標変換(dot->unit)
                    p1.fY = (float)dot2unit(Line.m_PrevCtrlFPoint.m_fY);  //座標変換(dot->unit)
                    p2.fX = (float)dot2unit(Line.m_EndCtrlFPoint.m_fX);   //座標変換(dot->unit)
                    p2.fY = (float)dot2unit(Line.m_EndCtrlFPoint.m_fY);   //座標変換(dot->unit)
                }
                // Writes start, first control point and second control point, then advances. The
                // curve's end point is written as the start of the next curve.
                Marshal.StructureToPtr(p0, allocatedOutsidePaths, false);
                allocatedOutsidePaths += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                Marshal.StructureToPtr(p1, allocatedOutsidePaths, false);
                allocatedOutsidePaths += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                Marshal.StructureToPtr(p2, allocatedOutsidePaths, false);
                allocatedOutsidePaths += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                p0 = p3;
            }
            // Only an open segment writes the final end point, which is the +1 in the point count.
            if (!bln)
            {
                Marshal.StructureToPtr(p0, allocatedOutsidePaths, false);
            }
        }

        // FSegment → PointArray
        // ※本処理のみ、ConvFPointArray2SVGPathString と一緒に使わない。
        private static void ConvFSegment2PointArray(FSegment Seg, ref geoPointArray.geoFPointArray PointArray)
        {
            // Managed version of ConvFSegment2TRPointArray with the same point layout and counts,
            // building a geoFPoint list instead of writing to unmanaged memory.
            bool bln = (Seg.m_bOpen ? false : true);
            int n = Seg.m_FLineArrayList.Count - 1;
            PointArray.nFPoint = (bln ? 3 * n : 3 * n + 1);
            PointArray.nAlloc = PointArray.nFPoint;
            PointArray.bClosed = (bln ? 1 : 0);
            List<geoFPoint> c = new List<geoFPoint>();

            geoFPoint p0 = new geoFPoint();
            geoFPoint p1 = new geoFPoint();
            geoFPoint p2 = new geoFPoint();
            geoFPoint p3 = new geoFPoint();

            FLine Line = Seg.m_FLineArrayList[0];
            p0.fX = dot2unit(Line.m_EndFPoint.m_fX); //座標変換(dot->unit)
            p0.fY = dot2unit(Line.m_EndFPoint.m_fY); //座標変換(dot->unit)

            for (int cou = 1; cou < Seg.m_FLineArrayList.Count; cou++)
            {
                Line = Seg.m_FLineArrayList[cou];
                p3.fX = dot2unit(Line.m_EndFPoint.m_fX);   //座標変換(dot->unit)
                p3.fY = dot2unit(Line.m_EndFPoint.m_fY);   //座標変換(dot->unit)
                if (Line.m_nLineType == 0)
                {
                    p1 = p0.Clone();
                    p2 = p3.Clone();
                }
                else
                {
                    p1.fX = dot2unit(Line.m_PrevCtrlFPoint.m_fX);  //座標変換(dot->unit)
                    p1.fY = dot2unit(Line.m_PrevCtrlFPoint.m_fY);  //座標変換(dot->unit)
                    p2.fX = dot2unit(Line.m_EndCtrlFPoint.m_fX);   //座標変換(dot->unit)
                    p2.fY = dot2unit(Line.m_EndCtrlFPoint.m_fY);   //座標変換(dot->unit)
                }
                // Clones are stored so that later changes to p0, p1 or p2 in the loop do not alter
                // points already added.
                c.Add(p0.Clone());
                c.Add(p1.Clone());
                c.Add(p2.Clone());
                p0 = p3.Clone();
            }
            if (!bln)
            {
                c.Add(p0.Clone());
            }
            PointArray.pFPoint = c.ToArray();
        }

        // dot->unit
        public const double dot_per_inch = 96;
        public const double mm_per_inch = 25.4;
        public const double unit_per_mm = 100; // 原寸大ジョブのみ対応 100unit = 1/100mm ex.15480=154.8mm
        /// <summary>
        /// Returns its argument unchanged, so the dot and unit coordinates written into the point
        /// arrays have the same numbers.
        /// </summary>
        private static double dot2unit(double dot)
        {
            return (double)(dot);
        }

        // unit->dot
        private static double unit2dot(double unit)
        {
            // Also returns its argument unchanged.
            return (double)unit;
        }
        #endregion フォーマット変換 呼出し用

        #region フォーマット変換 図形編集用

        // UDRegionsSet → SVGPathString
        private void ConvUDRegionsSet2SVGPathString_Type1(UDRegionsSet RegionsSet, ref List<SVGPathAttr> Elems)
        {
            // Converts every region group of the result set, in order, with Type1 merging.
            for (int cou = 0; cou < RegionsSet.nRegions; cou++)
            {
                UDRegions Regions = RegionsSet.pRegions[cou];
                ConvUDRegions2SVGPathString_Type1(Regions, ref Elems);
            }
        }
        /// <summary>
        /// Converts every region group with Type2, so each region becomes its own element.
        /// </summary>
        private void ConvUDRegionsSet2SVGPathString_Type2(ref UDRegionsSet RegionsSet, ref List<SVGPathAttr> Elems)
        {
            for (int cou = 0; cou < RegionsSet.nRegions; cou++)
            {
                UDRegions Regions = RegionsSet.pRegions[cou];
                ConvUDRegions2SVGPathString_Type2(ref Regions, ref Elems);
            }
        }

        // UDRegions → SVGPathString
        private void ConvUDRegions2SVGPathString_Type1(UDRegions Regions, ref List<SVGPathAttr> Elems)
        {
            // Concatenates the inside paths and then the outside path of every region in the group
            // into one path string. The fill, stroke and line attributes are then looked up from
            // the group id.
            StringBuilder sb = new StringBuilder();
            for (int cou = 0; cou < Regions.nRegion; cou++)
            {
                UDRegion Region = Regions.pRegion[cou];
                sb.Append(ConvUDPaths2SVGPathString(Region.InsidePaths));
                sb.Append(ConvUDPath2SVGPathString(Region.OutsidePath));
            }
            SVGPathAttr fig = new SVGPathAttr();
            fig.d = sb.ToString();
            SetPathColorWidhtAttr(Regions.id, ref fig);
            Elems.Add(fig);
        }
        /// <summary>
        /// Only groups with id 0 are emitted. Every other group in the result set is dropped from
        /// the output.
        /// </summary>
        private void ConvUDRegionsSet2SVGPathString_Type3(ref UDRegionsSet RegionsSet, ref List<SVGPathAttr> Elems)
        {
            for (int cou = 0; cou < RegionsSet.nRegions; cou++)
            {
                UDRegions Regions = RegionsSet.pRegions[cou];
                if (Regions.id == 0)
                {
                    ConvUDRegions2SVGPathString_Type1(Regions, ref Elems);
                }
            }
        }

        // UDRegions → SVGPathString
        private void ConvUDRegions2SVGPathString_Type2(ref UDRegions Regions, ref List<SVGPathAttr> Elems)
        {
            // Emits one path element per region, each tagged with the attributes looked up from
            // the group id.
            for (int cou = 0; cou < Regions.nRegion; cou++)
            {
                UDRegion Region = Regions.pRegion[cou];
                ConvUDRegion2SVGPathString(ref Region, Regions.id, ref Elems);
            }
        }
        /// <summary>
        /// Treats regions_id as a flat index across the paths of all pieces in list order. Example:
        /// pieces with 2 and 3 paths and id 3 skip the first piece (3 − 2 = 1) and pick path 1 of
        /// the second piece. An id past the end leaves Path as passed.
        /// </summary>
        private void FindFPath(int regions_id, ref FPath Path)
        {
            foreach (FPiece Piece in m_FPieceArrayList)
            {
                if (Piece.m_FPathArrayList.Count > regions_id)
                {
                    Path = Piece.m_FPathArrayList[regions_id];
                    break;
                }
                else
                {
                    regions_id -= Piece.m_FPathArrayList.Count;
                }
            }
        }
        /// <summary>
        /// Starts from a new FPath, so an id that FindFPath cannot match leaves the element with
        /// that empty path's attribute values.
        /// </summary>
        private void SetPathColorWidhtAttr(int id, ref SVGPathAttr Elem)
        {
            FPath Path = new FPath();
            FindFPath(id, ref Path);
            Elem.fill_color = Path.m_PathAtrb.m_strFillColor;
            Elem.stroke_color = Path.m_PathAtrb.m_strStrokeColor;
            Elem.stroke_width = Path.m_PathAtrb.m_dStrokeWidth.ToString(new CultureInfo("en-US"));
            Elem.fcmline_type = Path.m_PathAtrb.m_nCutDraw;             // カット線種設定,外/内
            Elem.fcm_dashtype = Path.m_PathAtrb.m_nDashType;            // FCM点線/中点線
        }

        // UDRegion → SVGPathString
        private void ConvUDRegion2SVGPathString(ref UDRegion Region, int id, ref List<SVGPathAttr> Elems)
        {
            // Builds one path string from the region's inside paths followed by its outside path.
            string SVGPathString = "";
            SVGPathString += ConvUDPaths2SVGPathString(Region.InsidePaths);
            SVGPathString += ConvUDPath2SVGPathString(Region.OutsidePath);

            SVGPathAttr fig = new SVGPathAttr();
            fig.d = SVGPathString;
            // Attributes are looked up only when there are pieces to look them up from. Otherwise
            // the element keeps only its path data.
            if (m_FPieceArrayList.Count > 0)
            {
                SetPathColorWidhtAttr(id, ref fig);
            }

            Elems.Add(fig);
        }

        // UDPaths → SVGPathString
        private static string ConvUDPaths2SVGPathString(UDPaths Paths)
        {
            // Joins the SVG strings of all paths in the list, in order, without separators. Each
            // string already ends with a space or Z.
            StringBuilder sb = new StringBuilder();
            for (int cou = 0; cou < Paths.nPath; cou++)
            {
                UDPath Path = Paths.pPath[cou];
                sb.Append(ConvUDPath2SVGPathString(Path));
            }
            return sb.ToString();
        }

        // UDPath → SVGPathString
        private static string ConvUDPath2SVGPathString(UDPath Path)
        {
            // Uses the managed point converter on the path's Bézier array.
            return ConvFPointArray2SVGPathString(Path.BezPath);
        }
        #endregion フォーマット変換 図形編集用

        #region フォーマット変換 共通呼出し用

        // PointArrayArray → SVGPathString
        private void ConvFPointArrayArray2SVGPathString(ref geoPointArray.geoFPointArrayArray Paths, string StrokeColor, string FillColor, double dStrokeWidth, bool bUseScan, 
            ref List<SVGElement> Elems, bool bSinglePath = false)
        {
            // 引数nullチェック
            if (Paths.nFPointArray == 0)
            {
                // An empty result adds no element.
                return;
            }
            // A single point array becomes one plain path element, whatever bSinglePath says.
            if (Paths.nFPointArray == 1)
            {
                geoPointArray.geoFPointArray[] pFPointArray;
                pFPointArray = Paths.pFPointArray;
                string SVGPathString = "";
                SVGPathString = ConvFPointArray2SVGPathString(pFPointArray[0]);

                SVGPathAttr fig = new SVGPathAttr();
                fig.d = SVGPathString;
                fig.stroke_color = StrokeColor;
                fig.fill_color = FillColor;
                fig.stroke_width = dStrokeWidth.ToString(new CultureInfo("en-US"));
                fig.fcm_usescan = bUseScan.ToString().ToLower();
                Elems.Add(fig);
            }
            else
            {
                // With bSinglePath, all point arrays are concatenated into the d attribute of one
                // element.
                if (bSinglePath)
                {
                    SVGPathAttr fig = new SVGPathAttr();
                    fig.d = "";
                    fig.stroke_color = StrokeColor;
                    fig.fill_color = FillColor;
                    fig.stroke_width = dStrokeWidth.ToString(new CultureInfo("en-US"));
                    fig.fcm_usescan = bUseScan.ToString().ToLower();
                    geoPointArray.geoFPointArray[] pFPointArray;
                    pFPointArray = Paths.pFPointArray;
                    
                    for(int i = 0; i < Paths.nFPointArray; ++i)
                    {
                        string SVGPathString = ConvFPointArray2SVGPathString(Paths.pFPointArray[i]);
                        fig.d += SVGPathString;
                    }
                    Elems.Add(fig);
                }
                else
                {
                    // Otherwise each point array becomes its own path, and all of them sharing the
                    // same attributes are wrapped in one SVGGroupAttr. The offset routine always
                    // takes this route when the engine returns several outlines.
                    SVGGroupAttr group = new SVGGroupAttr();
                    geoPointArray.geoFPointArray[] pFPointArray;
                    pFPointArray = Paths.pFPointArray;
                    for (int cou = 0; cou < Paths.nFPointArray; cou++)
                    {
                        string SVGPathString = ConvFPointArray2SVGPathString(Paths.pFPointArray[cou]);

                        SVGPathAttr fig = new SVGPathAttr();
                        fig.d = SVGPathString;
                        fig.stroke_color = StrokeColor;
                        fig.fill_color = FillColor;
                        fig.stroke_width = dStrokeWidth.ToString(new CultureInfo("en-US"));
                        fig.fcm_usescan = bUseScan.ToString().ToLower();
                        group.elements.Add(fig);
                    }
                    Elems.Add(group);
                }
            }
        }
        /// <summary>
        /// Turns a flat Bézier array into SVG path data. The first point becomes the M command,
        /// then each curve reads two control points and an end point. A curve whose control points
        /// both coincide with its endpoints (within 0.00001) is written as L, otherwise as C. The
        /// array must hold at least one point.
        /// </summary>
        private static string ConvFPointArray2SVGPathString(geoPointArray.geoFPointArray PointArray)
        {
            // Integer division gives the curve count for both layouts. Example: a closed array of
            // 9 points and an open array of 10 points both give n = 3.
            int n = PointArray.nFPoint / 3;
            bool bln = (PointArray.bClosed == 1 ? true : false);

            geoFPoint a0 = new geoFPoint();
            geoFPoint a1 = new geoFPoint();
            geoFPoint a2 = new geoFPoint();
            geoFPoint a3 = new geoFPoint();
            geoFPoint a4 = new geoFPoint();
            int i = 0;
            a1 = PointArray.pFPoint[i];
            a1.Unit2Dot();//座標変換(unit->dot)
            a0 = a1;
            i++;
            
            CultureInfo culture = new CultureInfo("en-US");

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(culture, "M {0} {1} ", a1.fX, a1.fY);
            for (int cou = 0; cou < n; cou++)
            {
                a2 = PointArray.pFPoint[i];
                a2.Unit2Dot();//座標変換(unit->dot)
                i++;
                a3 = PointArray.pFPoint[i];
                a3.Unit2Dot();//座標変換(unit->dot)
                i++;
                // The last curve of a closed array has no stored end point, so it ends at the
                // first point a0.
                if (cou == n - 1 & bln)
                {
                    a4 = a0;
                }
                else
                {
                    a4 = PointArray.pFPoint[i];
                    a4.Unit2Dot();//座標変換(unit->dot)
                    i++;
                }
                // Both tests compare the converted values, so a straight line encoded with p1 = p0
                // and p2 = p3 comes out as an L command.
                if ((Math.Abs(a1.fX - a2.fX) < 0.00001 && Math.Abs(a1.fY - a2.fY) < 0.00001) & (Math.Abs(a3.fX - a4.fX) < 0.00001 && Math.Abs(a3.fY - a4.fY) < 0.00001))
                {
                    sb.AppendFormat(culture, "L {0} {1} ", a4.fX, a4.fY);
                }
                else
                {
                    sb.AppendFormat(culture, "C {0} {1} {2} {3} {4} {5} ", a2.fX, a2.fY, a3.fX, a3.fY, a4.fX, a4.fY);
                }
                a1 = a4;
            }
            // The Z command is written only when bClosed is 1, and the string otherwise ends with
            // a trailing space.
            if (bln)
            {
                sb.Append("Z");
            }
            return sb.ToString();
        }

        // TraceRegionsSet → SVGPathString
        private void ConvTraceRegionsSet2SVGPathString(ref TraceRegionsSet RegionsSet, ref List<SVGPathAttr> Elems)
        {
            // pRegions is an unmanaged table of pointers. Each entry points to a TraceResions
            // group, and every region in every group is converted to one SVGPathAttr.
            IntPtr allocatedRegions = RegionsSet.pRegions;
            for (int cou = 0; cou < RegionsSet.nRegions; cou++)
            {
                // The pointer is read first and then the struct it points to, unlike TRPaths,
                // whose entries are stored inline.
                TraceResions Regions = (TraceResions)Marshal.PtrToStructure(Marshal.ReadIntPtr(allocatedRegions), typeof(TraceResions));
                // TraceResions → SVGPathString
                ConvTraceRegion2SVGPathString_Type2(ref Regions, ref Elems);
                allocatedRegions += Marshal.SizeOf(typeof(IntPtr));
            }
        }
        // TraceResions → SVGPathString 詳細化用
        private void ConvTraceRegion2SVGPathString_Type2(ref TraceResions Regions, ref List<SVGPathAttr> Elems)
        {
            // Regions.pRegion is also a table of pointers to TraceRegion structs, and each is
            // advanced by one pointer width.
            IntPtr allocatedRegion = Regions.pRegion;
            for (int cou = 0; cou < Regions.nRegion; cou++)
            {
                TraceRegion Region = (TraceRegion)Marshal.PtrToStructure(Marshal.ReadIntPtr(allocatedRegion), typeof(TraceRegion));
                // TraceRage(パスのかたまり) → SVGPathString
                ConvTraceRegion2SVGPathString(ref Region, Regions.id, ref Elems);
                allocatedRegion += Marshal.SizeOf(typeof(IntPtr));
            }
        }

        // TraceRage(パスのかたまり) → SVGPathString
        private void ConvTraceRegion2SVGPathString(ref TraceRegion Region, int id, ref List<SVGPathAttr> Elems)
        {
            // Inside paths are written before the outside path, so the element's d string holds
            // all holes followed by the outline.
            string SVGPathString = "";
            ConvTRPaths2SVGPathString(ref Region.InsidePaths, ref SVGPathString);
            ConvTRPath2SVGPathString(ref Region.OutsidePath, ref SVGPathString);

            SVGPathAttr fig = new SVGPathAttr();
            fig.d = SVGPathString;
            if (m_FPieceArrayList.Count > 0)
            {
                SetPathColorWidhtAttr(id, ref fig);
            }

            Elems.Add(fig);
        }

        // TRPaths(パス) → SVGPathString
        private void ConvTRPaths2SVGPathString(ref TRPaths Paths, ref string SVGPathString)
        {
            // Unlike the region tables, pPath holds the TRPath structs contiguously, so the
            // pointer advances by the struct size rather than by a pointer width.
            IntPtr allocatedPath = Paths.pPath;
            for (int cou = 0; cou < Paths.nPath; cou++)
            {
                TRPath Path = (TRPath)Marshal.PtrToStructure(allocatedPath, typeof(TRPath));

                ConvTRPath2SVGPathString(ref Path, ref SVGPathString);

                allocatedPath += Marshal.SizeOf(typeof(TRPath));
            }
        }

        // TRPath(片) → SVGPathString
        private void ConvTRPath2SVGPathString(ref TRPath Path, ref string SVGPathString)
        {
            ConvTRFPointArray2SVGPathString(ref Path.BezPath, ref SVGPathString);
        }

        // TRFPointArray(ベジエの集まり) → SVGPathString
        private void ConvTRFPointArray2SVGPathString(ref GEO_TR_FPointArray PointArray, ref string SVGPathString)
        {
            // Same algorithm as the managed ConvFPointArray2SVGPathString, reading each point from
            // unmanaged memory and appending the result to the string passed by ref.
            int n = (int)(PointArray.nFPoint / 3);
            bool bln = (PointArray.bClosed == 1 ? true : false);
            IntPtr allocatedPoint = PointArray.pFPoint;

            GEO_TR_FPoint a0 = new GEO_TR_FPoint();
            GEO_TR_FPoint a1 = new GEO_TR_FPoint();
            GEO_TR_FPoint a2 = new GEO_TR_FPoint();
            GEO_TR_FPoint a3 = new GEO_TR_FPoint();
            GEO_TR_FPoint a4 = new GEO_TR_FPoint();

            a1 = (GEO_TR_FPoint)Marshal.PtrToStructure(allocatedPoint, typeof(GEO_TR_FPoint));
            a1.Unit2DotTR();//座標変換(unit->dot)
            a0 = a1;
            allocatedPoint += Marshal.SizeOf(typeof(GEO_TR_FPoint));

            CultureInfo culture = new CultureInfo("en-US");

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(culture, "M {0} {1} ", a1.fX, a1.fY);
            for (int cou = 0; cou < n; cou++)
            {
                a2 = (GEO_TR_FPoint)Marshal.PtrToStructure(allocatedPoint, typeof(GEO_TR_FPoint));
                a2.Unit2DotTR();//座標変換(unit->dot)
                allocatedPoint += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                a3 = (GEO_TR_FPoint)Marshal.PtrToStructure(allocatedPoint, typeof(GEO_TR_FPoint));
                a3.Unit2DotTR();//座標変換(unit->dot)
                allocatedPoint += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                if (cou == n - 1 & bln)
                {
                    a4 = a0;
                }
                else
                {
                    a4 = (GEO_TR_FPoint)Marshal.PtrToStructure(allocatedPoint, typeof(GEO_TR_FPoint));
                    a4.Unit2DotTR();//座標変換(unit->dot)
                    allocatedPoint += Marshal.SizeOf(typeof(GEO_TR_FPoint));
                }
                if ((Math.Abs(a1.fX - a2.fX) < 0.00001 && Math.Abs(a1.fY - a2.fY) < 0.00001) & (Math.Abs(a3.fX - a4.fX) < 0.00001 && Math.Abs(a3.fY - a4.fY) < 0.00001))
                {
                    sb.AppendFormat(culture, "L {0} {1} ", a4.fX, a4.fY);
                }
                else
                {
                    sb.AppendFormat(culture, "C {0} {1} {2} {3} {4} {5} ", a2.fX, a2.fY, a3.fX, a3.fY, a4.fX, a4.fY);
                }
                a1 = a4;
            }
            if (bln)
            {
                sb.Append("Z");
            }
            SVGPathString += sb.ToString();
        }
        #endregion フォーマット変換 共通呼出し用

        #region メモリ解放処理

        #region メモリ解放処理(内部処理用:正しく解放出来ず)
        // TraceRegionsSetのメモリ解放
        private void FreeTraceRegionsSetCoTaskMem(ref TraceRegionsSet RegionsSet)
        {
            // Frees the trace result tree in the same pointer layout the converter reads: each
            // group struct after its contents, then the top-level table. The loops use nAlloc
            // rather than the used counts.
            IntPtr allocatedRegions = RegionsSet.pRegions;
            for (int cou = 0; cou < RegionsSet.nAlloc; cou++)
            {
                IntPtr Nptr = Marshal.ReadIntPtr(allocatedRegions);
                TraceResions Regions = (TraceResions)Marshal.PtrToStructure(Nptr, typeof(TraceResions));
                FreeTraceRegionsCoTaskMem(ref Regions);
                Marshal.FreeCoTaskMem(Nptr);
                allocatedRegions += Marshal.SizeOf(typeof(IntPtr));
            }
            Marshal.FreeCoTaskMem(RegionsSet.pRegions);
        }

        // TraceRegionsのメモリ解放
        private void FreeTraceRegionsCoTaskMem(ref TraceResions Regions)
        {
            // Frees each region's point buffers, then the region's own block, then the group's
            // pointer table.
            IntPtr allocatedRegion = Regions.pRegion;
            for (int cou = 0; cou < Regions.nAlloc; cou++)
            {
                IntPtr Nptr = Marshal.ReadIntPtr(allocatedRegion);
                TraceRegion Region = (TraceRegion)Marshal.PtrToStructure(Nptr, typeof(TraceRegion));
                FreeTraceRegionCoTaskMem(ref Region);
                Marshal.FreeCoTaskMem(Nptr);
                allocatedRegion += Marshal.SizeOf(typeof(IntPtr));
            }
            Marshal.FreeCoTaskMem(Regions.pRegion);
        }

        // TraceRagionのメモリ解放
        private void FreeTraceRegionCoTaskMem(ref TraceRegion Region)
        {
            // The outside path and every inline inside path release only their point buffers. The
            // inline path array is freed as one block at the end, and the region struct itself is
            // freed by the caller.
            FreeTRPathCoTaskMem(ref Region.OutsidePath);
            IntPtr allocatedPath = Region.InsidePaths.pPath;
            for (int cou = 0; cou < Region.InsidePaths.nAlloc; cou++)
            {
                TRPath Path = (TRPath)Marshal.PtrToStructure(allocatedPath, typeof(TRPath));
                FreeTRPathCoTaskMem(ref Path);
                allocatedPath += Marshal.SizeOf(typeof(TRPath));
            }
            Marshal.FreeCoTaskMem(Region.InsidePaths.pPath);
        }

        // TRPathのメモリ解放
        private void FreeTRPathCoTaskMem(ref TRPath Path)
        {
            FreeGEOTRFPointArrayCoTaskMem(ref Path.BezPath);
        }

        // GEO_TR_FPointArrayのメモリ解放
        private void FreeGEOTRFPointArrayCoTaskMem(ref GEO_TR_FPointArray PointArray)
        {
            // Frees the point buffer only, the struct that held it being inline in a path or
            // region.
            Marshal.FreeCoTaskMem(PointArray.pFPoint);
        }
        #endregion

        #endregion メモリ解放処理
    }
}
#endregion
