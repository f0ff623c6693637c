/*
 * Runs Boolean shape operations on free forms: divide, overlap removal, subtraction, welding and
 * image cropping. The first four share PathCommand. It orders the inputs by Z-order, drops images,
 * rejects empty or open input, and passes pieces to a ShapeEngineC method chosen through a
 * delegate. The engine fills a status header and a list of SVG path elements, and each element is
 * rebuilt into a new free form. Crop reuses PathCommand with a temporary shape and then crops a
 * clone of the image. Each operation returns a FreeFormCombinerResult holding the consumed inputs
 * and the new forms, or an error code.
 */
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// IFreeFormを結合・分離するためのメソッドを提供します。
    /// </summary>
    public static class FreeFormCombiner
    {
        /// <summary>
        /// Matches the engine methods that report status and output through ref arguments; each
        /// public operation passes a selector that picks one of them.
        /// </summary>
        private delegate void PathCommandExecute(ref SVGCommandHeader header, ref List<SVGPathAttr> elems);

        /// <summary>
        /// 線を描く
        /// 別々の図形を線で切り重なっている部分を個別の図形に分割します
        /// </summary>
        public static FreeFormCombinerResult Divide(IManager manager, IEnumerable<IScanCanvasObject> source)
        {
            // Divide and Weld pass false for excludeOverlap; RemoveOverlapped and Subtract pass
            // true. The flag only reaches CreatePieces.
            return PathCommand(manager, source, false, engine => engine.DivideRegions);
        }

        /// <summary>
        /// カットの線を描く
        /// 2つの図形が重なってる部分を切り取り(くり抜き)、
        /// 抜かれた形状を元の形状に内包されてるようにみせる反転した形状を作る
        /// </summary>
        public static FreeFormCombinerResult RemoveOverlapped(IManager manager, IEnumerable<IScanCanvasObject> source)
        {
            return PathCommand(manager, source, true, engine => engine.RemoveOverlapRegions);
        }

        /// <summary>
        /// 引く
        /// </summary>
        public static FreeFormCombinerResult Subtract(IManager manager, IEnumerable<IScanCanvasObject> source)
        {
            return PathCommand(manager, source, true, engine => engine.SubtractRegions);
        }

        /// <summary>
        /// 足す
        /// 選択された図形を融合します。形状は選択された図形のうち、“最背面の図形”が持ちます。
        /// </summary>
        public static FreeFormCombinerResult Weld(IManager manager, IEnumerable<IScanCanvasObject> source)
        {
            return PathCommand(manager, source, false, engine => engine.UnionRegions);
        }

        /// <summary>
        /// 切り取る
        /// 2つを選択して実行すると、画像でないフリーフォームの形状で、画像のフリーフォームを切り取る。
        /// 前背関係はZ-オーダーで判断；画像とフリーフォーム以外は含まれない場合変化なし
        /// </summary>
        public static FreeFormCombinerResult Crop(IManager manager, IEnumerable<IScanCanvasObject> source)
        {
            var ocm = manager.SelectionManager;
            // Child angles on the selection group are reset before any figure geometry is read.
            ocm.SelectionGroup.ResetChildrenAngle();
            // Z-オーダーの順序で並ぶ
            var sorted = FreeFormOrderUtility.GetSortedFreeForms(manager, source);
            var underlay = sorted.SingleValue(obj => !obj.Figure.IsImage);
            var toCrop = sorted.SingleValue(obj => obj.Figure.IsImage);

            // A missing non-image shape, a missing image, or fewer than two sorted objects all
            // give ErrS22.
            if (underlay == null || toCrop == null || sorted.Count() < 2)
            {
                // 画像でない図形がない場合、画像がない場合、合計2つが選択されていない場合
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrS22);
            }

            // Only the cutting shape is checked for open paths; the image's figures are not.
            if (ContainsOpenPath(new[] { underlay }))
            {
                // 非閉路パスがある場合
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrS07);
            }

            // The image's figures plus a closed 200,000,000-unit square centred on the origin make
            // up a temporary form. It goes through SubtractRegions with the cutting shape, and the
            // first result is used as the crop outline.
            var figures = toCrop.Figure.ActualFigures;
            figures.Figures.Add(
                PathSegmentCollection.FromRect(
                    new Rect(-100000000, -100000000, 200000000, 200000000), true));
            var differenceCropLarge = FreeFormBuilder.Create(manager, true, figures);
            var differenceResult = PathCommand(manager,
                new[] { underlay, differenceCropLarge }, true,
                engine => engine.SubtractRegions);
            // On failure, the temporary form is removed before the engine's error is returned.
            if (!differenceResult.Success)
            {
                differenceCropLarge.Remove();
                return differenceResult;
            }

            // From here on, underlay is the subtraction result, not the selected shape. The
            // finally block removes this result, and the selected shape stays.
            underlay = differenceResult.Target.FirstOrDefault();
            if (underlay == null)
            {
                differenceCropLarge.Remove();
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrC01);
            }
            // The crop is applied to a clone, so the original image is left alone. The clone is
            // the only Target, and sorted is the Source.
            var modifiedCropped = toCrop.Clone(manager, true).AsFreeForm();

            try
            {
                // The outline is flattened into plain figures before being wrapped as the crop
                // geometry.
                modifiedCropped.Figure.CropImage(new PathGeometry((underlay as BaseFreeForm).GetFlatten(false).Figures));
                return new FreeFormCombinerResult(sorted, new[] { modifiedCropped });
            }
            catch (OutOfMemoryException)
            {
                modifiedCropped.Remove();
                throw;
            }
            catch
            {
                modifiedCropped.Remove();
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrC01);
            }
            finally
            {
                differenceCropLarge.Remove();
                underlay.Remove();
            }
        }

        /// <summary>
        /// Returns true on the first subpath that is not closed; an empty input returns false.
        /// </summary>
        private static bool ContainsOpenPath(IEnumerable<IFreeForm> source)
        {
            foreach (var f in source)
            {
                foreach (var fig in f.Figure.Figures.Figures)
                {
                    if (!fig.Closed)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static FreeFormCombinerResult PathCommand(
            IManager manager,
            IEnumerable<IScanCanvasObject> Source,
            bool excludeOverlap,
            Func<ShapeEngineC, PathCommandExecute> command)
        {
            // Z-オーダーの順序で並ぶ
            var freeForms = FreeFormOrderUtility.GetSortedFreeForms(manager, Source);
            // This is a lazy filter, so each later Count, ContainsOpenPath and CreatePieces call
            // enumerates it again. A single non-image form is enough to pass the count check.
            freeForms = SelectPathObject(freeForms);

            if (freeForms.Count() < 1)
            {
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrS22);
            }

            if (ContainsOpenPath(freeForms))
            {
                return new FreeFormCombinerResult(FreeFormCombinerError.ErrS07);
            }


            var engine = new ShapeEngineC();
            engine.m_FPieceArrayList.AddRange(ShapeEngineUtility.CreatePieces(freeForms, excludeOverlap));

            SVGCommandHeader cd_header = new SVGCommandHeader();
            List<SVGPathAttr> elems = new List<SVGPathAttr>();

            // The selector picks the engine method, which is then called with a fresh header and
            // element list.
            command(engine)(ref cd_header, ref elems);

            // Only the messages "ErrS07" and "ErrS12" map to their own codes. Any other failure
            // returns Success false with Error None.
            if (!cd_header.bSuccess)
            {
                if (cd_header.message == "ErrS07")
                {
                    // 閉路パス（面図形）が作成されない場合
                    return new FreeFormCombinerResult(FreeFormCombinerError.ErrS07);
                }
                else if (cd_header.message == "ErrS12")
                {
                    // 選択領域が複数になった場合（重なってない場合）
                    return new FreeFormCombinerResult(FreeFormCombinerError.ErrS12);
                }
                else
                {
                    // ○○作業に失敗しましたが出れば良い
                    return new FreeFormCombinerResult(FreeFormCombinerError.None);
                }
            }

            List<IFreeForm> resultFreeForms = new List<IFreeForm>();

            foreach (var elem in elems)
            {
                long fill, stroke;
                int strokeWidth;
                // The colours are parsed as decimal integers; unparsable text falls back to
                // 0xffffffff, and an unparsable width falls back to 100.
                if (!long.TryParse(elem.fill_color, out fill))
                {
                    fill = 0xffffffff;
                }
                if (!long.TryParse(elem.stroke_color, out stroke))
                {
                    stroke = 0xffffffff;
                }
                if (!int.TryParse(elem.stroke_width, out strokeWidth))
                {
                    // 必要ないが、フリーフォームの線幅と合わせる
                    strokeWidth = 100;
                }

                // Each element becomes a new FreeForm. Thickness is set again after the build, and
                // the element's dash and cut-type integers are cast straight to the LineProperty
                // enums.
                IFreeForm freeForm = FreeFormBuilder.BuildFromSvgPathData(manager, elem.d, fill, stroke, strokeWidth);
                freeForm.SetStrokeThickness(strokeWidth, UnitConverter.Unit.sc);
                freeForm.LineProp.Line = (LineProperty.LineType)elem.fcm_dashtype;
                freeForm.LineProp.CutDraw = (LineProperty.CutDrawType)elem.fcmline_type;
                resultFreeForms.Add(freeForm);
            }

            // Source is the filtered, Z-ordered inputs, not the raw selection.
            return new FreeFormCombinerResult(
                freeForms,
                resultFreeForms);
        }

        /// <summary>
        /// Keeps every form whose figure is not an image.
        /// </summary>
        private static IEnumerable<IFreeForm> SelectPathObject(IEnumerable<IFreeForm> freeForms)
        {
            return freeForms.Where(obj => !obj.Figure.IsImage);
        }
    }

    /// <summary>
    /// <see cref="FreeFormCombiner"/>が処理を実行した結果を格納するクラスを定義します。
    /// </summary>
    public class FreeFormCombinerResult
    {
        /// <summary>
        /// <see cref="FreeFormCombiner"/>の処理が成功したかどうかを返す値を取得します。
        /// </summary>
        public bool Success { get; }


        /// <summary>
        /// エラー時にエラーの種類を示すFreeFormCombinerErrorを取得します。
        /// </summary>
        public FreeFormCombinerError Error { get; }


        /// <summary>
        /// <see cref="FreeFormCombiner"/>が処理を行った後、消えたFreeFormを返す値を取得します。
        /// </summary>
        public IEnumerable<IFreeForm> Source { get; }


        /// <summary>
        /// <see cref="FreeFormCombiner"/>が処理を行った後、新たに構築されたFreeFormを返す値を取得します。
        /// </summary>
        public IEnumerable<IFreeForm> Target { get; }

        /// <summary>
        /// <see cref="FreeFormCombiner"/>の処理が成功したことをインスタンスの初期化時に設定し、
        /// <paramref name="source"/>と<paramref name="target"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        public FreeFormCombinerResult(IEnumerable<IFreeForm> source, IEnumerable<IFreeForm> target)
            : this(true, FreeFormCombinerError.None)
        {
            // Only this constructor sets Source and Target; failure results leave both null.
            this.Source = source;
            this.Target = target;
        }

        /// <summary>
        /// <see cref="FreeFormCombiner"/>の処理が失敗したことをインスタンスの初期化時に設定し、
        /// <paramref name="error"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        public FreeFormCombinerResult(FreeFormCombinerError error)
            : this(false, error)
        {
        }

        /// <summary>
        /// <see cref="FreeFormCombiner"/>の処理が成功したかどうかを設定し、
        /// <paramref name="error"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        private FreeFormCombinerResult(bool success, FreeFormCombinerError error)
        {
            // The other two public constructors both route through here, fixing Success to true
            // with Error None, or to false with the given error.
            this.Success = success;
            this.Error = error;
        }
    }

}
