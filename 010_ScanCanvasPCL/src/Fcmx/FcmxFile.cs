/*
 * Saves and restores the editor through the .fcmx format, and exports the selected layers as FCM
 * bytes. ToXml gathers the file header, cut data and editor sections from the manager into a tree
 * whose element names are message property names, then hands its text to FCMXDLL.ToXml. FromXml
 * reverses that: it clears the selection, group editing, layers and groups, rebuilds the cut data,
 * and can also restore view settings and selection. FileHeaderSection lives on the instance, so a
 * loaded header is written out again by the next ToXml. CheckFcm and ToFcm share CreateFcm, which
 * only counts pieces when the writer is null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Fcmcore;
using FCMX.Core;
using Fcmxcore;
using ProtoBuf;
using ScanCanvas.Canvas;
using ScanCanvas.Fcm;

namespace ScanCanvas.Fcmx
{
    /// <summary>
    /// .fcmx ファイル (FileHeaderSection / CutDataSection / EditorSection)
    /// </summary>
    public class FcmxFile
    {
        private const string TagName = "Fcmx";

        /// <summary>
        /// 読み込みを UI スレッド以外で行うか (true のときキャンバス操作は UIContext で行う)
        /// </summary>
        public static bool IsLoadAsync { get; set; }

        private readonly IManager manager;

        public FileHeaderSection FileHeaderSection { get; private set; } = new FileHeaderSection();

        public FcmxFile(IManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Runs the action on the manager's UIContext when IsLoadAsync is set, and otherwise
        /// directly on the calling thread; IsLoadAsync is static, so the choice applies to every
        /// FcmxFile at once.
        /// </summary>
        public void Invoke(Action action)
        {
            if (IsLoadAsync)
            {
                manager.UIContext.Invoke(action);
            }
            else
            {
                action();
            }
        }

        public XElement ToXml()
        {
            var root = new XElement(TagName,
                ToElement(nameof(FileHeaderSection), FileHeaderSection),
                ToElement(nameof(CutDataSection), FcmxCutDataSection.ToXml(manager)),
                ToElement(nameof(EditorSection), FcmxEditorSection.ToXml(manager)));
            // The assembled tree goes as text through FCMXDLL.ToXml and the returned string is
            // parsed again, so the caller receives what that library produces rather than root
            // itself.
            return XElement.Parse(FCMXDLL.ToXml(new FcmxData() { Data = root.ToString() }));
        }

        /// <param name="restoreEditor">true: 表示設定・選択状態(EditorSection)も復元する</param>
        public void FromXml(XElement root, bool restoreEditor)
        {
            // FCMXDLL.FromXml takes the whole incoming element as text, and the sections are read
            // from the XML in its Data string; a section element that is absent comes back as null
            // from FromElement.
            var xml = XElement.Parse(FCMXDLL.FromXml(root.ToString()).Data);
            FileHeaderSection = (FileHeaderSection)FromElement(typeof(FileHeaderSection), xml.Element(nameof(FileHeaderSection)));
            var cutData = (CutDataSection)FromElement(typeof(CutDataSection), xml.Element(nameof(CutDataSection)));
            var editor = (EditorSection)FromElement(typeof(EditorSection), xml.Element(nameof(EditorSection)));

            // Selection and group editing are ended before layers and groups are cleared, so
            // neither is left pointing at objects about to be discarded; the cut data is then
            // rebuilt into the emptied managers.
            manager.SelectionManager.Clear();
            manager.EditModeManager.EndGroupEditor();
            manager.LayerManager.Clear();
            manager.GroupManager.Clear();
            FcmxCutDataSection.FromXml(manager, this, cutData);

            if (restoreEditor)
            {
                RestoreEditor(FcmxEditorSection.FromXml(manager, editor));
            }
        }

        private void RestoreEditor(FcmxEditorSection editor)
        {
            var canvas = editor.EditorCanvasSection;
            var canvasManager = manager.CanvasManager;
            canvasManager.GridVisible = canvas.GridVisible;
            canvasManager.CutAreaVisible = canvas.CutAreaVisible;
            canvasManager.MatVisible = canvas.MatVisible;
            canvasManager.SetGridSize(canvas.GridSize, canvas.GridSizeUnit);
            canvasManager.GridColor = canvas.GridColor;
            canvasManager.NeedAdjustPosition = canvas.NeedAdjustPosition;
            canvasManager.AlignMarkVisible = canvas.AlignMarkVisible;
            canvasManager.ScalePercent = canvas.ScalePercent;

            // A group id that no longer resolves leaves group editing off, and selected ids that
            // Find cannot resolve are dropped rather than handed to Select as nulls.
            var group = manager.GroupManager.Find(editor.EditorGroupSelection.GroupId);
            if (group != null)
            {
                manager.EditModeManager.StartGroupEditor(group, false);
            }
            manager.SelectionManager.Select(editor.EditorSelectionSection.SelectedObjectIdList
                .Select(manager.Find).Where(obj => obj != null).ToArray());
        }

        public void FromFcm(FcmFile file)
        {
            FcmxCutDataSection.FromFcm(manager, this, file.CutData, file.IsRollFeeder);
        }

        /// <summary>
        /// 選択中のレイヤーをFCMに書き出さずに確認する
        /// </summary>
        public FcmExportReturnValue CheckFcm()
        {
            return CreateFcm(null, 0, null);
        }

        /// <summary>
        /// 選択中のレイヤーをFCMに書き出す
        /// </summary>
        public FcmExportReturnValue ToFcm(BinaryWriter writer, uint version, byte[] thumbnail)
        {
            return CreateFcm(writer, version, thumbnail);
        }

        private FcmExportReturnValue CreateFcm(BinaryWriter writer, uint version, byte[] thumbnail)
        {
            // The free forms of the selected layers are collected and converted to FCM pieces, and
            // the ref counters record skipped or changed items. The binary is built and written
            // only when writer is non-null; otherwise data stays null and the result carries just
            // the counts, which is what CheckFcm relies on.
            int invisibleCount = 0, lockedCount = 0, imageCount = 0, outOfAreaCount = 0, overlapMarkCount = 0;
            int removePathCount = 0, totalNumberOfAllPieces = 0;
            var canvasManager = manager.CanvasManager;
            var canvasType = canvasManager.Type;

            var freeForms = FcmxPieceSectionData.GetFreeFormList(manager, manager.LayerManager.Selected,
                ref invisibleCount, ref lockedCount, ref imageCount, ref outOfAreaCount, ref overlapMarkCount);
            var pieces = FcmxPieceSectionData.GetFormForFCM(freeForms, canvasType, ref removePathCount, ref totalNumberOfAllPieces);

            byte[] data = null;
            if (writer != null)
            {
                // Roll feeder mats take the cut length along their feed direction from the current
                // canvas size: RollFeederL uses the canvas width and RollFeederP the canvas
                // height. The other dimension, and both dimensions for sheet mats, come from the
                // sheet size.
                var isRollFeeder = canvasType == CanvasMatType.RollFeederP || canvasType == CanvasMatType.RollFeederL;
                var blockSize = ThumbnailCreatorBase.GetBlockSize(canvasType);
                var sheetSize = ThumbnailCreatorBase.GetSheetSize(CanvasSizeInfo.GetMatTypeForFCM(canvasType, canvasManager.CanvasBack));
                var cutArea = canvasManager.CanvasBack.CurrentSizeInfo.SizeSC;
                var fcm = new SaveFcmData()
                {
                    FileHeader = new SaveFcmData.FileHeaderSection()
                    {
                        ThumbnailBlockSizeWidth = (int)blockSize.W,
                        ThumbnailBlockSizeHeight = (int)blockSize.H,
                        ThumbnailBytes = thumbnail,
                        SaveMachineVer = version,
                    },
                    CutDataHeader = new SaveFcmData.CutDataHeaderSection()
                    {
                        // 0:通常シート 2:ロールフィーダ
                        CuttingMatId = isRollFeeder ? 2u : 0u,
                        CutAreaWidth = (uint)(canvasType == CanvasMatType.RollFeederL ? cutArea.W : sheetSize.W),
                        CutAreaHeight = (uint)(canvasType == CanvasMatType.RollFeederP ? cutArea.H : sheetSize.H),
                    },
                    PieceTableHeader = FcmxPieceTable.ToFcm(pieces, canvasManager.NeedAdjustPosition, totalNumberOfAllPieces),
                };
                using (var body = new MemoryStream())
                using (var stream = new MemoryStream())
                using (var header = new BinaryWriter(stream))
                {
                    Serializer.Serialize(body, fcm);
                    var image = thumbnail ?? new byte[0];
                    // 33 is the fixed part written below: 4 identifier bytes, three 4-byte uints,
                    // 13 zero bytes and the 4-byte thumbnail length. For example, a 100-byte
                    // thumbnail and a 500-byte body give a header length of 133 and a file length
                    // of 633; with no thumbnail the length field is 0 and no image bytes follow.
                    var headerLength = 33 + image.Length;
                    // 識別子 #FCM、バージョン、ファイル長、ヘッダー長、不明 8 バイト、コメント 3 つ（空）、カットデータ Id、サムネイルの長さとサムネイル（ThumbnailProvider が読む）の後に本体
                    header.Write(System.Text.Encoding.ASCII.GetBytes("#FCM"));
                    header.Write(version);
                    header.Write((uint)(headerLength + body.Length));
                    header.Write((uint)headerLength);
                    header.Write(new byte[8 + 3 + 2]);
                    header.Write(image.Length);
                    header.Write(image);
                    header.Write(body.ToArray());
                    data = stream.ToArray();
                }
                writer.Write(data);
            }
            return new FcmExportReturnValue(data, totalNumberOfAllPieces, removePathCount,
                invisibleCount, lockedCount, imageCount, outOfAreaCount, overlapMarkCount);
        }

        // メッセージ <-> XML : 要素名はプロパティ名、繰り返しは同名要素の並び

        private static XElement ToElement(string name, object message)
        {
            // Only ProtoMember properties are written, and null values are skipped. A list
            // property becomes one element per item, all carrying the property's name: a list
            // holding 3 and 5 under Ids yields two Ids elements with text 3 and 5, and an empty
            // list yields none.
            var element = new XElement(name);
            foreach (var property in MessageProperties(message.GetType()))
            {
                var value = property.GetValue(message);
                if (value == null)
                {
                    continue;
                }
                if (value is IList list)
                {
                    foreach (var item in list)
                    {
                        element.Add(ToValueElement(property.Name, item));
                    }
                }
                else
                {
                    element.Add(ToValueElement(property.Name, value));
                }
            }
            return element;
        }

        private static XElement ToValueElement(string name, object value)
        {
            // Nested messages (IExtensible) recurse into ToElement; enums are written by member
            // name, so FromValueElement can read them back with Enum.Parse.
            if (value is IExtensible)
            {
                return ToElement(name, value);
            }
            return new XElement(name, value is Enum ? value.ToString() : value);
        }

        private static object FromElement(Type type, XElement element)
        {
            if (element == null)
            {
                return null;
            }
            // Properties with no matching child element keep whatever value the new instance was
            // created with.
            var message = Activator.CreateInstance(type);
            foreach (var property in MessageProperties(type))
            {
                var children = element.Elements(property.Name).ToList();
                if (children.Count == 0)
                {
                    continue;
                }
                var propertyType = property.PropertyType;
                if (propertyType.IsArray)
                {
                    // Arrays are rebuilt at exactly the number of matching children.
                    var array = Array.CreateInstance(propertyType.GetElementType(), children.Count);
                    for (int i = 0; i < children.Count; i++)
                    {
                        array.SetValue(FromValueElement(propertyType.GetElementType(), children[i]), i);
                    }
                    property.SetValue(message, array);
                }
                else if (typeof(IList).IsAssignableFrom(propertyType))
                {
                    // List properties are filled by adding to the list the new instance already
                    // holds, and the first generic argument supplies the item type.
                    var list = (IList)property.GetValue(message);
                    var itemType = propertyType.GetGenericArguments()[0];
                    foreach (var child in children)
                    {
                        list.Add(FromValueElement(itemType, child));
                    }
                }
                else
                {
                    // A single-valued property reads only the first matching child; any further
                    // elements with the same name are ignored.
                    property.SetValue(message, FromValueElement(propertyType, children[0]));
                }
            }
            return message;
        }

        private static object FromValueElement(Type type, XElement element)
        {
            if (typeof(IExtensible).IsAssignableFrom(type))
            {
                return FromElement(type, element);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, element.Value);
            }
            // Plain values are converted with the invariant culture, so a decimal point is read
            // the same way whatever the current culture.
            return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
        }

        private static PropertyInfo[] MessageProperties(Type type)
        {
            // Both directions use this same filtered property list, so writing and reading see the
            // same set of names.
            return type.GetProperties().Where(p => p.IsDefined(typeof(ProtoMemberAttribute))).ToArray();
        }
    }
}
