/*
 * Saves the canvas held by a manager as FCMX XML text with header fields and a thumbnail, and
 * loads such text back into the manager. Save and load each wrap their work in begin and end
 * messages. The end messages are sent in finally blocks, so they go out even when the work throws.
 * The file variants only read or write the text through the native operator and delegate the rest.
 */
using System.Xml.Linq;
using ScanCanvas.Fcmx;
using ScanCanvas.Messages;

namespace ScanCanvas.UIOperationImplementer
{
    /// <summary>
    /// IManager の図形編集機能を利用する実装をまとめたもの。
    /// </summary>
    public class FcmxImplementer
    {
        /// <summary>
        /// The file is written only when SaveToText succeeded, and the same result is returned.
        /// </summary>
        public bool SaveToFile(IManager manager, string fileName, string selectLabelName, string designName, string autherName, string copyright)
        {
            string text;
            var b = SaveToText(manager, selectLabelName, designName, autherName, copyright, out text);
            if (b)
            {
                Global.NativeOperator.SaveStringToFile(fileName, text);
            }
            return b;
        }

        public bool SaveToText(IManager manager, string selectLabelName, string designName, string autherName, string copyright, out string result)
        {
            result = "";
            manager.MessageCenter.Send(new FcmxImplementerMessage_BeginSave());
            try
            {
                FcmxFile f = new FcmxFile(manager);
                f.FileHeaderSection.SelectLabelName = selectLabelName;
                f.FileHeaderSection.DesignName = designName;
                f.FileHeaderSection.AuthorName = autherName;
                f.FileHeaderSection.CopyrightNotice = copyright;
                // サムネイルの描画は履歴に残さない
                manager.HistoryManager.Prohibit(false);
                f.FileHeaderSection.ThumbnailImage = manager.ThumbnailCreator.CreateFCMXThumbnail(new ThumbnailSetting() { NeedCancelHistory = false });
                manager.HistoryManager.Unprohibit(false);

                var xroot = f.ToXml();
                if (xroot == null)
                {
                    // When no XML is produced, the method returns false and result stays an empty
                    // string.
                    return false;
                }
                result = xroot.ToString();

                // Empty text also counts as a failure.
                return !string.IsNullOrEmpty(result);
            }
            finally
            {
                manager.MessageCenter.Send(new FcmxImplementerMessage_EndSave());
            }
        }

        public bool LoadFromFile(IManager manager, string fileName, out string selectLabelName, out string designName, out string autherName, out string copyright)
        {
            return LoadFromText(manager, Global.NativeOperator.LoadStringFromFile(fileName), out selectLabelName, out designName, out autherName, out copyright);
        }

        public bool LoadFromText(IManager manager, string text, out string selectLabelName, out string designName, out string autherName, out string copyright)
        {
            manager.MessageCenter.Send(new FcmxImplementerMessage_BeginLoad());
            {
                // Message id 203 is ignored for the whole load and removed again in the finally
                // block.
                manager.MessageCenter.AddIgnore(203);
                try
                {
                    var result = false;
                    try
                    {
                        // An exception from parsing or FromXml goes to the catch below: the
                        // outputs become empty strings and false is returned.
                        var xroot = XElement.Parse(text);

                        var f = new FcmxFile(manager);
                        f.FromXml(xroot, true);

                        manager.SelectionManager.UpdateSelectionState();

                        selectLabelName = f.FileHeaderSection.SelectLabelName;
                        designName = f.FileHeaderSection.DesignName;
                        autherName = f.FileHeaderSection.AuthorName;
                        copyright = f.FileHeaderSection.CopyrightNotice;
                        result = true;
                    }
                    catch
                    {
                        selectLabelName = "";
                        designName = "";
                        autherName = "";
                        copyright = "";
                        result = false;
                    }
                    // History is cleared after every load attempt, successful or not, so undo
                    // cannot reach back past the load.
                    manager.HistoryManager.Clear();

                    return result;
                }
                finally
                {
                    manager.MessageCenter.RemoveIgnore(203);
                    manager.MessageCenter.Send(new FcmxImplementerMessage_EndLoad());
                }
            }
        }
    }
}
