// Plain stand-in for Xamarin.Mac's AppKit pasteboard and drag and drop (macOS only): a pasteboard keeps data and
// property lists by type; a drop hands its pasteboard and location to the view it lands on.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Keeps contents in memory per instance, so GeneralPasteboard is shared only inside this
    /// process, not with other applications as the system pasteboard is in AppKit.
    /// </summary>
    [Flags]
    public enum NSDragOperation : ulong
    {
        None = 0,
        Copy = 1,
        Link = 2,
        Generic = 4,
        Private = 8,
        Move = 16,
        Delete = 32,
        AllObsolete = 15,
        All = ulong.MaxValue,
    }

    [Flags]
    public enum NSPasteboardReadingOptions : ulong
    {
        AsData = 0,
        AsString = 1,
        AsPropertyList = 2,
        AsKeyedArchive = 4,
    }

    public interface INSPasteboardWriting
    {
    }

    public interface INSPasteboardReading
    {
    }

    public interface INSPasteboardItemDataProvider
    {
        void FinishedWithDataProvider(NSPasteboard pasteboard);

        void ProvideDataForType(NSPasteboard pasteboard, NSPasteboardItem item, string type);
    }

    public interface INSDraggingSource
    {
    }

    public class NSPasteboardItem : NSObject, INSPasteboardWriting
    {
        private readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject>();

        public string[] Types => values.Keys.ToArray();

        /// <summary>
        /// The provider is only stored and never asked for data, so these types read back as null,
        /// unlike AppKit, which asks the provider on demand.
        /// </summary>
        public bool SetDataProviderForTypes(INSPasteboardItemDataProvider dataProvider, string[] types)
        {
            DataProvider = dataProvider;
            foreach (var t in types)
            {
                values[t] = null;
            }
            return true;
        }

        internal INSPasteboardItemDataProvider DataProvider { get; private set; }

        public bool SetDataForType(NSData data, string type)
        {
            values[type] = data;
            return true;
        }

        public bool SetStringForType(string str, string type)
        {
            values[type] = new NSString(str);
            return true;
        }

        public NSData GetDataForType(string type)
        {
            NSObject v;
            return values.TryGetValue(type, out v) ? v as NSData : null;
        }
    }

    public class NSPasteboard : NSObject
    {
        public static readonly NSString NSFilenamesType = new NSString("NSFilenamesPboardType");
        public static readonly NSString NSStringType = new NSString("NSStringPboardType");
        public static readonly NSString NSPasteboardTypeString = new NSString("public.utf8-plain-text");

        private readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject>();
        private readonly List<NSObject> objects = new List<NSObject>();

        public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();

        public static NSPasteboard CreateWithUniqueName() => new NSPasteboard();

        public string[] Types => values.Keys.ToArray();

        /// <summary>
        /// Returns 0, where AppKit returns the pasteboard's new change count.
        /// </summary>
        public nint ClearContents()
        {
            values.Clear();
            objects.Clear();
            return 0;
        }

        /// <summary>
        /// Ignores the owner and returns 0, where AppKit returns the new change count.
        /// </summary>
        public nint DeclareTypes(string[] newTypes, NSObject newOwner)
        {
            ClearContents();
            foreach (var t in newTypes)
            {
                values[t] = null;
            }
            return 0;
        }

        public bool SetDataForType(NSData data, string dataType)
        {
            values[dataType] = data;
            return true;
        }

        public bool SetStringForType(string str, string dataType)
        {
            values[dataType] = new NSString(str);
            return true;
        }

        public bool SetPropertyListForType(NSObject plist, string dataType)
        {
            values[dataType] = plist;
            return true;
        }

        public bool WriteObjects(INSPasteboardWriting[] objects)
        {
            foreach (var o in objects.OfType<NSObject>())
            {
                this.objects.Add(o);
                var writable = o.GetType().GetMethod("GetWritableTypesForPasteboard")?.Invoke(o, new object[] { this }) as string[];
                foreach (var t in writable ?? new string[0])
                {
                    values[t] = o.GetType().GetMethod("GetPasteboardPropertyListForType")?.Invoke(o, new object[] { t }) as NSObject;
                }
            }
            return true;
        }

        public NSData GetDataForType(string dataType)
        {
            NSObject v;
            return values.TryGetValue(dataType, out v) ? v as NSData : null;
        }

        public string GetStringForType(string dataType)
        {
            NSObject v;
            return values.TryGetValue(dataType, out v) ? v?.ToString() : null;
        }

        public NSObject GetPropertyListForType(string dataType)
        {
            NSObject v;
            return values.TryGetValue(dataType, out v) ? v : null;
        }

        public string GetAvailableTypeFromArray(string[] types) => types.FirstOrDefault(t => values.ContainsKey(t));

        /// <summary>
        /// Ignores the classes and options: this is true as soon as anything is stored.
        /// </summary>
        public bool CanReadObjectForClasses(ObjCRuntime.Class[] classArray, NSDictionary options) => objects.Count > 0 || values.Count > 0;

        /// <summary>
        /// Returns every written object whatever classes are asked for, unlike AppKit, which gives
        /// only instances of those classes.
        /// </summary>
        public NSObject[] ReadObjectsForClasses(ObjCRuntime.Class[] classArray, NSDictionary options) => objects.ToArray();
    }

    public class NSDraggingItem : NSObject
    {
        public NSDraggingItem(INSPasteboardWriting pasteboardWriter)
        {
            Item = pasteboardWriter;
        }

        public INSPasteboardWriting Item { get; }

        public CGRect DraggingFrame { get; set; }

        public NSObject Contents { get; set; }

        public void SetDraggingFrame(CGRect frame, NSObject contents)
        {
            DraggingFrame = frame;
            Contents = contents;
        }
    }

    public class NSDraggingSession : NSObject
    {
        public NSDraggingItem[] Items { get; set; }

        public INSDraggingSource Source { get; set; }

        public NSPasteboard DraggingPasteboard { get; } = NSPasteboard.CreateWithUniqueName();

        public NSDragOperation DraggingSourceOperationMask { get; set; }
    }

    // what a drop carries: its pasteboard and where it is, in window coordinates
    public class NSDraggingInfo : NSObject
    {
        public NSDraggingInfo(NSPasteboard pasteboard, CGPoint location)
        {
            DraggingPasteboard = pasteboard;
            DraggingLocation = location;
        }

        public NSPasteboard DraggingPasteboard { get; }

        public CGPoint DraggingLocation { get; }

        public NSObject DraggingSource { get; set; }

        public NSDragOperation DraggingSourceOperationMask { get; set; } = NSDragOperation.All;

        public NSWindow DraggingDestinationWindow { get; set; }
    }
}
