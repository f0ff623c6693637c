/*
 * Builds the thumbnail for one canvas object in the object list. UpdateThumbnail fills exactly one
 * of three outputs by object type: a XAML icon URI for groups, the figure's stored Base64
 * thumbnail for image free forms, or path data from IPathDataService for other free forms. The
 * other two outputs are set to null, and all three are null when no case applies. The properties
 * keep the values of the last UpdateThumbnail call and are null before the first call.
 */
using RenveLor.Resources.Strings;
using MvvmCross.Platform;
using ScanCanvas;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// オブジェクトの一覧に表示するサムネイルのデータ取得クラス
    /// </summary>
    public class ThumbnailData
    {
        /// <summary>
        /// Base64形式画像文字列
        /// </summary>
        string imageBase64;
        /// <summary>
        /// XamlのURI
        /// </summary>
        string imageXaml;
        /// <summary>
        /// パスデータ
        /// </summary>
        TORMENEX.Core.Model.DrawingPath path;
        /// <summary>
        /// 元になるオブジェクト
        /// </summary>
        IScanCanvasObject scanCanvasObject;

        /// <summary>
        /// Base64形式画像文字列
        /// </summary>
        public string ImageBase64 { get { return imageBase64; } }
        /// <summary>
        /// XamlのURI
        /// </summary>
        public string ImageXaml { get { return imageXaml; } }
        /// <summary>
        /// パスデータ
        /// </summary>
        public TORMENEX.Core.Model.DrawingPath Path { get { return path; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scanCanvasObject"></param>
        public ThumbnailData(IScanCanvasObject scanCanvasObject)
        {
            this.scanCanvasObject = scanCanvasObject;
        }

        /// <summary>
        /// サムネイルのデータを更新
        /// </summary>
        public void UpdateThumbnail()
        {
            //グループ
            if (scanCanvasObject.IsGroup())
            {
                // Groups are tested first, so a group never reaches the free-form checks.
                path = null;
                imageXaml = "pack://application:,,,/Resources/Image/Layer/ic_group.xaml";
                imageBase64 = null;
                return;
            }
            //画像
            if (IsImage())
            {
                path = null;
                imageXaml = null;
                // IsImage returned true, so AsFreeForm and Figure are non-null here.
                imageBase64 = scanCanvasObject.AsFreeForm().Figure.Base64ThumbnailImage;
                return;
            }
            //パス
            if (IsPath())
            {
                path = Mvx.Resolve<IPathDataService>().GetPathData(scanCanvasObject.AsFreeForm());
                imageXaml = null;
                imageBase64 = null;
                return;
            }
            //エラー
            path = null;
            imageXaml = null;
            imageBase64 = null;
        }

        /// <summary>
        /// 元になるオブジェクトがパスかどうか
        /// </summary>
        /// <returns></returns>
        private bool IsPath()
        {
            // Comparing the nullable result with false makes a missing free form or figure count
            // as neither path nor image. Such an object falls through to the all-null branch of
            // UpdateThumbnail.
            return scanCanvasObject?.AsFreeForm()?.Figure?.IsImage == false;
        }
        /// <summary>
        /// 元になるオブジェクトが画像かどうか
        /// </summary>
        /// <returns></returns>
        private bool IsImage()
        {
            return scanCanvasObject?.AsFreeForm()?.Figure?.IsImage == true;
        }
    }
}
