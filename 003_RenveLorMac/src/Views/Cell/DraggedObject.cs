/*
 * Carries a section and position index pair through AppKit drag-and-drop pasteboards. The object
 * writes itself to the pasteboard as keyed-archive data under a single type string built from the
 * app's bundle identifier. Reading goes the other way: the data is unarchived, which runs the
 * initWithCoder constructor. EncodeTo and that constructor use the same two keys, so they must
 * change together.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace RenveLor.Mac.Views.Cell
{

    /// <summary>
    /// ユーザによってドラッグされるオブジェクト
    /// </summary>
    [Register("DraggedObject")]
    public class DraggedObject : NSObject, INSPasteboardWriting, INSCoding, INSPasteboardReading, INSPasteboardItemDataProvider
    {
        /// <summary>
        /// Keys shared by EncodeTo and the NSCoder constructor; renaming only one side leaves
        /// decoded values at their defaults.
        /// </summary>
        const string KEY_SECTION = "section";
        const string KEY_POSITION = "position";

        /// <summary>
        /// Pasteboard type is the bundle identifier followed by ".draggedobject"; the writable and
        /// readable lists both return only this type.
        /// </summary>
        public static string DataType = NSBundle.MainBundle.BundleIdentifier + ".draggedobject";
        /// <summary>
        /// Static initializers run in textual order, so this array must stay below DataType or it
        /// would capture null.
        /// </summary>
        public static string[] DraggedObjectType = new string[] { DataType };

        public int Section { get; set; }
        public int Position { get; set; }

        public DraggedObject(int section, int position)
        {
            Section = section;
            Position = position;
        }

        /// <summary>
        /// Runtime path from a native handle; if a managed DraggedObject is already registered for
        /// the handle, its index pair is copied.
        /// </summary>
        public DraggedObject(IntPtr handle) : base(handle)
        {
            var view = Runtime.GetNSObject(handle) as DraggedObject;
            if (view != null)
            {
                Section = view.Section;
                Position = view.Position;
            }
        }

        [Export("initWithCoder:")]
        public DraggedObject(NSCoder decoder)
        {
            Section = decoder.DecodeInt(KEY_SECTION);
            Position = decoder.DecodeInt(KEY_POSITION);
        }

        [Export("pasteboardPropertyListForType:")]
        public NSObject GetPasteboardPropertyListForType(string type)
        {
            if (type.Equals(DataType))
            {
                // Archiving calls EncodeTo on this instance, so the data holds exactly Section and
                // Position.
                return NSKeyedArchiver.ArchivedDataWithRootObject(this);
            }

            return null;
        }
        [Export("writableTypesForPasteboard:")]
        public string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard)
        {
            return DraggedObjectType;
        }

        public void EncodeTo(NSCoder encoder)
        {
            encoder.Encode(Section, KEY_SECTION);
            encoder.Encode(Position, KEY_POSITION);
        }

        [Export("initWithPasteboardPropertyList:ofType:")]
        public NSObject InitWithPasteboardPropertyList(NSObject propertyList, string type)
        {
            // The type argument is not checked; unarchiving rebuilds the object through the
            // initWithCoder constructor.
            return NSKeyedUnarchiver.UnarchiveObject((NSData)propertyList);
        }

        [Export("readableTypesForPasteboard:")]
        public static string[] GetReadableTypesForPasteboard(NSPasteboard pasteboard)
        {
            return DraggedObjectType;
        }

        [Export("readingOptionsForType:pasteboard:")]
        public static NSPasteboardReadingOptions GetReadingOptionsForType(string type, NSPasteboard pasteboard)
        {
            // Zero is the default reading option, which hands the raw data to
            // initWithPasteboardPropertyList:ofType:.
            return 0;
        }

        public void FinishedWithDataProvider(NSPasteboard pasteboard)
        {
        }

        public void ProvideDataForType(NSPasteboard pasteboard, NSPasteboardItem item, string type)
        {
            if (type.Equals(DataType))
            {
                // Data-provider path writes the same archive as GetPasteboardPropertyListForType,
                // and does so only for the custom type.
                pasteboard.SetDataForType(NSKeyedArchiver.ArchivedDataWithRootObject(this), new NSString(type));
            }
        }
    }
}
