/*
 * Carries two integers, a section and a position, through the AppKit pasteboard so a drag can be
 * read back on drop. On the writing side, GetPasteboardPropertyListForType and ProvideDataForType
 * both key-archive the object, and the archiver calls EncodeTo. On the reading side,
 * InitWithPasteboardPropertyList unarchives the data, which runs the initWithCoder: constructor.
 * Both sides use the one type string DataType, taken from the main bundle's identifier, so data is
 * produced and accepted for that type only.
 */
using System;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace RenveLor.Mac.Views.Cell
{
	[Register("DraggedObject")]
	public class DraggedObject : NSObject, INSPasteboardWriting, INSPasteboardReading, INSCoding, INSPasteboardItemDataProvider
	{
		#region Private Variables
		/// <summary>
		/// These archive keys are shared by EncodeTo and the initWithCoder: constructor; a key that
		/// differs between them decodes as 0.
		/// </summary>
		private const string KEY_SECTION = "section";
		private const string KEY_POSITION = "position";
		#endregion

		#region Computed Properties
        
        /// <summary>
        /// The main bundle identifier is the only pasteboard type. DraggedObjectType copies its
        /// value once, when the class is initialised, so reassigning DataType later does not change
        /// that array.
        /// </summary>
        public static string DataType = NSBundle.MainBundle.BundleIdentifier;
        public static string[] DraggedObjectType = { DataType };
        
		public int Section { get; set; }
		public int Position { get; set; }
		#endregion

		#region Constructors
		public DraggedObject (int section, int position) : base()
		{
			this.Section = section;
			this.Position = position;
		}
        /// <summary>
        /// Copies Section and Position from the managed object the runtime returns for this handle
        /// when that object is a DraggedObject; otherwise both stay 0.
        /// </summary>
        public DraggedObject (IntPtr handle) : base(handle)
		{
			var pointer = Runtime.GetNSObject (handle);

			if (pointer is DraggedObject) {
				this.Section = ((DraggedObject)pointer).Section;
				this.Position = ((DraggedObject)pointer).Position;
			}
		}

		[Export ("initWithCoder:")]
		public DraggedObject (NSCoder decoder) : base()
		{
			this.Section = (int)decoder.DecodeInt (KEY_SECTION);
			this.Position = (int)decoder.DecodeInt (KEY_POSITION);
		}

		[Export("pasteboardPropertyListForType:")]
		public NSObject GetPasteboardPropertyListForType (string type)
		{
            // Any type other than DataType returns null, so nothing is written for it.
            if (type.Equals (DataType))
			{
				// The keyed archiver calls EncodeTo on this object and returns the result as
				// NSData.
				return NSKeyedArchiver.ArchivedDataWithRootObject (this);
			}

			return null;
		}

        [Export("writableTypesForPasteboard:")]
        public string[] GetWritableTypesForPasteboard (NSPasteboard pasteboard)
        {
            // Writing and reading both report this same one-element array, so the two sides agree
            // on a single type.
            return DraggedObjectType;
        }

        /// <summary>
        /// Writes both properties under the archive keys, from which the initWithCoder: constructor
        /// reads them back.
        /// </summary>
        public void EncodeTo (NSCoder encoder)
        {
            encoder.Encode (Section, KEY_SECTION);
            encoder.Encode (Position, KEY_POSITION);
        }

        [Export("initWithPasteboardPropertyList:ofType:")]
        public NSObject InitWithPasteboardPropertyList (NSObject propertyList, string type)
        {
           // The property list is cast to NSData, so any other object makes the cast throw;
           // unarchiving rebuilds the object through the initWithCoder: constructor.
           return NSKeyedUnarchiver.UnarchiveObject ((NSData)propertyList);
        }

        [Export("readableTypesForPasteboard:")]
        public static string[] GetReadableTypesForPasteboard(NSPasteboard pasteboard)
        {
            return DraggedObjectType;
        }

		[Export("readingOptionsForType:pasteboard:")]
		public static NSPasteboardReadingOptions GetReadingOptionsForType(string type, NSPasteboard pasteboard){
			// No special reading options are requested for any type.
			return NSPasteboardReadingOptions.Default;
		}


		public void FinishedWithDataProvider (NSPasteboard pasteboard)
        {
        }

        /// <summary>
        /// On a lazy data request for DataType, archives this object and puts it on the pasteboard
        /// under that type; other types are ignored.
        /// </summary>
        public void ProvideDataForType (NSPasteboard pasteboard, NSPasteboardItem item, string type)
        {
            if (type.Equals(DataType))
            {
                pasteboard.SetDataForType (NSKeyedArchiver.ArchivedDataWithRootObject (this), new NSString(type));
            }
        }

		#endregion
	}
}
