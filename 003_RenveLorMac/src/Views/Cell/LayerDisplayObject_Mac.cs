/*
 * Wraps a core LayerDisplayObject so AppKit can show it as a row in the layer list. The wrapper
 * holds an NSMutableArray of child wrappers that forms the tree. Each change to that array is
 * bracketed by key-value change notices on "layerModelArray", so bound views refresh. Property
 * changes on the wrapped object are forwarded as OnPropertyChanged, and cell views listen to that
 * to redraw. The images for thumbnail, visibility, lock and cut-draw are built from the wrapped
 * object's state when they are read. Two recursive searches map core objects back to their
 * wrapper, parent and index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using RenveLor.Core.DisplayObjects;
using MvvmCross.Core.ViewModels;
using RenveLor.Mac.Utils;
using ModelObjectPath = TORMENEX.Core.Model.DrawingPath;

namespace RenveLor.Mac.Views.Cell
{
	/// <summary>
	/// レイヤー一覧に表示するオブジェクト
	/// 属性情報は本体クラスのプロパティを指定してバインドしている
	/// </summary>
	[Register("LayerDisplayObject_Mac")]
	public class LayerDisplayObject_Mac : NSObject, INSPasteboardWriting, INSCoding, INSPasteboardReading {
		const string KEY_LDO = "layerdisplayobject";
		LayerDisplayObject _ldo;
		/// <summary>
		/// Thumbnails are scaled to fit a 30 by 30 box.
		/// </summary>
		const int imageSize = 30;
		public LayerDisplayObject OriginalObject => _ldo;
		
		public delegate void onPropertyChangedDelegate(LayerDisplayObject_Mac obj);
		public event onPropertyChangedDelegate OnPropertyChanged;

		NSMutableArray _children = new NSMutableArray();

		public LayerDisplayObject_Mac(LayerDisplayObject obj) {
			_ldo = obj;
			_ldo.PropertyChanged += propertyChanged;
		}
		~LayerDisplayObject_Mac() {
            if (_ldo != null) {
				_ldo.PropertyChanged -= propertyChanged;
            }
		}
		/// <summary>
		/// Any PropertyChanged from the wrapped object, whatever the property name, becomes one
		/// OnPropertyChanged carrying this wrapper.
		/// </summary>
		void propertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args) {
			if (OnPropertyChanged != null) {
				OnPropertyChanged(this);
			}
		}

		// オリジナルオブジェクトを違う場所から初期化させる可能性がある場合
		[Export("init")]
		public LayerDisplayObject_Mac() {

		}
		public LayerDisplayObject_Mac(IntPtr p) : base(p) {
			// Runtime path from a native handle: reuses the wrapped object of an already
			// registered managed instance.
			if (Runtime.GetNSObject(p) is LayerDisplayObject_Mac view) {
				_ldo = view.OriginalObject;
			}
		}
		[Export("initWithCoder:")]
		public LayerDisplayObject_Mac(NSCoder decoder) {
		}


		public NSImage ThumbnailImage {
			get {
                // ROOT and GROUP layers use fixed icons and CAD layers get a drawn or decoded
                // thumbnail; any other type yields null.
                switch (_ldo.LayerType) {
					case LayerTypes.ROOT:
						return NSImage.ImageNamed("ic_group_attach");
					case LayerTypes.GROUP:
						return NSImage.ImageNamed("ic_group");
					case LayerTypes.CAD:
					    {
							var image = _ldo.ThumbnailImage;
							var result = new NSImage();
							// An empty thumbnail string means the image is drawn from the vector
							// path; otherwise the string is decoded as Base64 image data.
							if (string.IsNullOrEmpty(image)) {
								var path = OriginalObject.ThumbnailPath;
								if (path?.Data is NSBezierPath) {
									var bezierPath = (NSBezierPath)path.Data;
									// A path with no elements or zero-size bounds gives no
									// thumbnail (null) rather than an empty image.
									if (bezierPath.IsEmpty || (bezierPath.Bounds.Width == 0 && bezierPath.Bounds.Height == 0)) {
										return null;
									}

									// The smaller of the two ratios keeps the aspect ratio.
									// Example: bounds 60 by 20 give ratios 0.5 and 1.5, so the
									// scale is 0.5 and the image is 30 by 10.
									var radioWidth = imageSize / bezierPath.Bounds.Width;
									var radioHeight = imageSize / bezierPath.Bounds.Height;
									var scale = radioWidth > radioHeight ? radioHeight : radioWidth;

									// Rounding to two decimals before Ceiling stops float noise
									// such as 30.0000001 from growing to 31. A zero side (a flat
									// line, whose ratio becomes infinite) is clamped to 1 below.
									var imageWidth = Math.Ceiling(Math.Round((double)(bezierPath.Bounds.Width * scale), 2));
									var imageHeight = Math.Ceiling(Math.Round((double)(bezierPath.Bounds.Height * scale), 2));

									result.Size = new CGSize(imageWidth < 1 ? 1 : imageWidth, imageHeight < 1 ? 1 : imageHeight);

									// Moves the bounds corner to the origin and scales by scale.
									// This changes the path object held by ThumbnailPath itself,
									// not a copy.
									NSAffineTransform transform = new NSAffineTransform();
									transform.Scale(scale);
									transform.Translate(-bezierPath.Bounds.Left, -bezierPath.Bounds.Top);
									bezierPath.TransformUsingAffineTransform(transform);
									bezierPath.LineWidth = (nfloat)path.StrokeWidth;

									// Flipped focus makes y grow downward while filling and
									// stroking; UnlockFocus must follow the drawing.
									result.LockFocusFlipped(true);

									var fillColor = ColorUtil.ConvertNSColorFromString(path.Fill);
									fillColor.SetFill();
									bezierPath.Fill();

									var strokeColor = ColorUtil.ConvertNSColorFromString(path.Stroke);
									strokeColor.SetStroke();
									bezierPath.Stroke();

									result.UnlockFocus();
								}
							} else {
								result = new NSImage(new NSData(image, NSDataBase64DecodingOptions.IgnoreUnknownCharacters));
							}
							return result;
						}
					default:
						return null;
                }
            }
		}

		public NSImage CutDrawImage {
			// The image is looked up by the file name without its extension; a null name becomes
			// an empty name.
			get => NSImage.ImageNamed(Path.GetFileNameWithoutExtension(_ldo.CutDrawImage ?? ""));
		}

		public NSImage VisibilityImage {
			get {
                switch (_ldo.LayerType) {
					case LayerTypes.ROOT:
					case LayerTypes.GROUP:
					case LayerTypes.CAD:
						// ROOT, GROUP and CAD show the eye icon when visible and the off icon when
						// hidden; other types show nothing.
						return _ldo.ScanCanvasObject.Visible ? NSImage.ImageNamed("btn_layer_eye") : NSImage.ImageNamed("btn_layer_off");
					default:
						return null;
                }
            }
		}

		public NSImage LockImage {
			get {
                switch (_ldo.LayerType) {
					case LayerTypes.ROOT:
					case LayerTypes.GROUP:
					case LayerTypes.CAD:
						// Same rule as VisibilityImage, but driven by the Locked flag.
						return _ldo.ScanCanvasObject.Locked ? NSImage.ImageNamed("btn_layer_lock") : NSImage.ImageNamed("btn_layer_off");
					default:
						return null;
                }
            }
		}

		// レイヤー一覧の子オブジェクトを保持しているかどうか
		[Export("HasChildren")]
		public bool HasChildren => _children.Count > 0;

		/// <summary>
		/// レイヤー一覧の子オブジェクトの配列を返す
		/// </summary>
		[Export("layerModelArray")]
		public NSArray Children => _children;

		/// <summary>
		/// レイヤー一覧の子オブジェクトの個数を返す
		/// </summary>
		[Export("NumberOfLayer")]
		public nint NumberOfLayer => (nint)_children.Count;

		/// <summary>
		/// 子オブジェクトを追加する
		/// </summary>
		public void AddLayer(LayerDisplayObject_Mac obj) {
			// Will/Did change notices on "layerModelArray" tell key-value observers of Children to
			// reload; every mutator below follows this pattern.
			WillChangeValue("layerModelArray");
			_children.Add(obj);
			DidChangeValue("layerModelArray");
		}

		/// <summary>
		/// 子オブジェクトを挿入する
		/// </summary>
		public void InsertLayer(LayerDisplayObject_Mac obj, int index) {
			WillChangeValue("layerModelArray");
			_children.Insert(obj, index);
			DidChangeValue("layerModelArray");
		}

		/// <summary>
		/// 複数の子オブジェクトを挿入する
		/// </summary>
		public void InsertLayers(LayerDisplayObject_Mac[] objs, int index) {
			// Builds a contiguous range. Example: 3 objects at index 2 go to indexes 2, 3 and 4.
			var indexSet = NSIndexSet.FromNSRange(new NSRange(index, objs.Length));
			InsertLayers(objs, indexSet);
		}

		/// <summary>
		/// 複数の子オブジェクトを挿入する
		/// </summary>
		public void InsertLayers(LayerDisplayObject_Mac[] objs, NSIndexSet indexSet) {
			WillChangeValue("layerModelArray");
			_children.InsertObjects(objs, indexSet);
			DidChangeValue("layerModelArray");
		}

		/// <summary>
		/// 子オブジェクトを削除する
		/// </summary>
		public void RemoveLayer(nint index) {
			WillChangeValue("layerModelArray");
			_children.RemoveObject(index);
			DidChangeValue("layerModelArray");
		}

		/// <summary>
		/// 複数の子オブジェクトを削除する
		/// </summary>
		public void RemoveLayers(NSIndexSet indexSet) {
			WillChangeValue("layerModelArray");
			_children.RemoveObjectsAtIndexes(indexSet);
			DidChangeValue("layerModelArray");
		}

		/// <summary>
		/// 指定された型のペーストボードにドラッグされたオブジェクトを返す
		/// </summary>
		[Export("pasteboardPropertyListForType:")]
		public NSObject GetPasteboardPropertyListForType(string type) {
			if (type.Equals(LayerDisplayObjectType)) {
				return NSKeyedArchiver.ArchivedDataWithRootObject(this);
			}
			return null;
		}

		/// <summary>
		/// ドラッグするオブジェクトを指定された型のペーストボードに書き出す
		/// </summary>
		[Export("writableTypesForPasteboard:")]
		public string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard) {
			return LayerDisplayObjectTypes;
		}

		/// <summary>
		/// データをシリアライズする
		/// </summary>
		public void EncodeTo(NSCoder encoder) {
		}

		/// <summary>
		/// プロパティリストと型を指定してこのクラスのオブジェクトを作成する
		/// </summary>
		[Export("initWithPasteboardPropertyList:ofType:")]
		public NSObject InitWithPasteboardPropertyList(NSObject propertyList, string type) {
			return NSKeyedUnarchiver.UnarchiveObject((NSData)propertyList);
		}

		/// <summary>
		/// 指定されたペーストボードから読み取れるオブジェクトの型を返す
		/// </summary>
		[Export("readableTypesForPasteboard:")]
		public static string[] GetReadableTypesForPasteboard(NSPasteboard pasteboard) {
			return LayerDisplayObjectTypes;
		}

		/// <summary>
		/// 指定されたペーストボードからオブジェクトが読み取られる際のタイプを返す
		/// </summary>
		[Export("readingOptionsForType:pasteboard:")]
		public static NSPasteboardReadingOptions GetReadingOptionsForType(string type, NSPasteboard pasteboard) {
			return 0;
		}

		/// <summary>
		/// 指定したオブジェクトを含む、このインスタンスオブジェクトを返す
		/// </summary>
		public Tuple<LayerDisplayObject_Mac, LayerDisplayObject_Mac, int> FindLayerDisplayObjectFromOriginalObject(LayerDisplayObject obj) {
            // Depth-first search in child order that returns (matching wrapper, its parent, index
            // in that parent). Example: children [A, B] with B holding [C]; searching for C's
            // object gives (C, B, 0). It returns null for a null argument or when nothing matches.
            if (obj == null || HasChildren == false) {
				return null;
            }
			
			for (nuint i = 0; i < Children.Count; i++) {
				var item = Children.GetItem<LayerDisplayObject_Mac>(i);
				
                if (item.OriginalObject == obj) {
					return Tuple.Create(item, this, (int)i);
                }
				if (item.HasChildren == true) {
					var found = item.FindLayerDisplayObjectFromOriginalObject(obj);
                    if (found != null) {
						return found;
                    }
                }
            }
			return null;
		}

		/// <summary>
		/// 指定したオブジェクトを含む、このインスタンスオブジェクトを返す
		/// </summary>
		public Tuple<List<LayerDisplayObject_Mac>, LayerDisplayObject_Mac, NSIndexSet> FindLayerDisplayObjectFromOriginalObject(IList<LayerDisplayObject> objs) {
			if (objs == null || HasChildren == false) {
				return null;
			}

			for (nuint i = 0; i < Children.Count; i++) {
				var item = Children.GetItem<LayerDisplayObject_Mac>(i);

				// At the first level where any child matches, all matching children of that same
				// parent are returned together with their indexes. Matches under other parents are
				// left out. A deeper match under an earlier sibling is found before a later direct
				// match.
				if (objs.Contains(item.OriginalObject)) {
					var enumerate = CommonUtil.Enumerate<LayerDisplayObject_Mac>(Children);
					// Example: children [A, B, C] with A's and C's objects requested give models
					// [A, C] and indexes {0, 2}.
					var tuple = enumerate
						.Select((obj, idx) => (obj, idx))
						.Where(entry => objs.Contains(entry.obj.OriginalObject))
						.ToList();

					var models = tuple.Select(entry => entry.obj).ToList();
					var indexSet = NSIndexSet.FromArray(tuple.Select(entry => entry.idx).ToArray());
					return Tuple.Create(models, this, indexSet);
				} else {
					if (item.HasChildren == true) {
						var found = item.FindLayerDisplayObjectFromOriginalObject(objs);
						if (found != null) {
							return found;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// このオブジェクトが選択中かどうか
		/// </summary>
		public bool IsSelected {
			// Reads from and writes to the wrapped object; the setter skips a null wrapped object.
			get => OriginalObject.IsSelected;
			set {
				if (OriginalObject != null) {
					OriginalObject.IsSelected = value;
				}
			}
		}

		// ペーストボードに書き出す用のデータ型
		static string _layerDisplayObjectType = NSBundle.MainBundle.BundleIdentifier + ".layerdisplayobject";
		public static string LayerDisplayObjectType {
			get => _layerDisplayObjectType;
		}
		/// <summary>
		/// Must stay below _layerDisplayObjectType, because static initializers run in order and an
		/// earlier position would capture null.
		/// </summary>
		public static string[] LayerDisplayObjectTypes = new string[] { LayerDisplayObjectType };
	}
}
