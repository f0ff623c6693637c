/*
 * Fills and styles NSPopUpButton menus for the property panel: line patterns, line attributes,
 * path fitting, fonts and font styles. Each list builder removes all existing items first, so
 * calling it again replaces the list instead of appending. Font titles are drawn through
 * getAttributedString, which uses the named font or falls back to the system user font.
 * ManageNoselectionItem adds or removes one blank trailing item to show that nothing is selected.
 */
using System;
using System.Linq;
using AppKit;
using TORMENEX.Core.DisplayObject;
using CoreGraphics;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Services;
using Foundation;
using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Mac.Utils
{
    public static class PropertyViewUtil
    {
        /// <summary>
        /// Blank title used for the placeholder item.
        /// </summary>
        private const string noSelection = "  ";
        private const int fontSize = 12;
        private const int maxWidth = 1000;

        /// <summary>
        /// originalListCount is the number of real items, so the placeholder sits at that index.
        /// Example: 5 items and a null selection add a blank at index 5. A later selection with 6
        /// items removes index 5. The count check stops repeated null calls from adding a second
        /// blank.
        /// </summary>
        public static void ManageNoselectionItem(object selection, int originalListCount, NSPopUpButton list)
        {
            if (selection == null)
            {
                if (originalListCount == list.ItemCount)
                {
                    list.AddItem(noSelection);
                }
            }
            else if (originalListCount < list.ItemCount)
            {
                list.RemoveItem(originalListCount);
            }
        }

        public static void MakeLinePatternList(NSPopUpButton popupButton, PropertyViewModelBase pvmb, double width)
        {
            popupButton.RemoveAllItems();

            // OfType drops entries whose DashPattern is null or not an nfloat array. Menu indexes
            // line up with collection indexes only when every entry has a pattern. Titles are
            // empty, so only the drawn image shows.
            foreach (var pattern in pvmb.LinePatternDisplayInfoCollection
                .Select(i => i.DashPattern)
                .OfType<nfloat[]>()
                .ToArray())
            {
                var menuItem = new NSMenuItem("");
                menuItem.Image = LinePatternService.DrawLinePatternToImage(pattern, width);
                popupButton.Menu.AddItem(menuItem);
            }
        }

        public static void MakeLineAttributeList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            popupButton.RemoveAllItems();

            foreach (var item in pvmb.LineAttributeDisplayInfoCollection)
            {
                var menuItem = new NSMenuItem(item.DisplayName);
                menuItem.Image = NSImage.ImageNamed(item.ImagePath);
                popupButton.Menu.AddItem(menuItem);
            }
        }

        public static void MakePathFittingList<T>(NSPopUpButton popupButton, System.Collections.Generic.IList<PropertyDisplayObject<T>> list)
        {
            popupButton.RemoveAllItems();

            foreach (var item in list)
            {
                // The display name goes into the tooltip, where ApplyPathFittingMenuItemStyle can
                // later move it into the title.
                var menuItem = new NSMenuItem("");
                //Text画像は内容と違うLeftとRightの位置にあり、修正不可
                //なのでSelected画像をTextで使います
                menuItem.Image = NSImage.ImageNamed(item.ImagePath.Replace("ic_text", "ic_s_text"));
                menuItem.ToolTip = item.DisplayName;
                popupButton.Menu.AddItem(menuItem);
            }
        }

        /// <summary>
        /// フォントの一覧セットする
        /// </summary>
        public static void MakeFontList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            MakeFontList(popupButton, pvmb.TextObjectFunc.FontCollection);
        }

        /// <summary>
        /// フォントの一覧を作る(ネストされたメニューを展開する)
        /// </summary>
        /// <param name="popupButton">Popup button.</param>
        /// <param name="fonts">Fonts.</param>
        public static void MakeFontList(NSPopUpButton popupButton, System.Collections.Generic.List<FontDisplayInfo> fonts)
        {
            popupButton.RemoveAllItems();
            foreach (var item in fonts)
            {
                var menuItem = new NSMenuItem();
                if (item.IsSeparator)
                {
                    // A separator entry replaces the plain item created above.
                    menuItem = NSMenuItem.SeparatorItem;
                }
                else
                {
                    menuItem.Title = item.DisplayName;
                    // Passing true makes each font name render in its own typeface, when that font
                    // can be loaded.
                    menuItem.AttributedTitle = getAttributedString(item.DisplayName, true);
                }
                popupButton.Menu.AddItem(menuItem);
            }
        }

        public static void MakeStyleList(NSPopUpButton popupButton, PropertyViewModelBase pvmb)
        {
            popupButton.RemoveAllItems();

            // A null or separator font leaves the style list empty.
            if (!IsValidFont(pvmb.TextObjectFunc.SelectedTextFont))
            {
                return;
            }
            popupButton.AddItems(pvmb.TextObjectFunc.TextFontStyleCollection.Select(item => item.DisplayName).ToArray());
        }

        public static bool IsValidFont(FontDisplayInfo info)
        {
            // The type pattern is false for null, so null counts as invalid.
            return info is FontDisplayInfo && !info.IsSeparator;
        }

        /// <summary>
        /// Popupmenuのアイテムをfontに合わせて表示する。
        /// </summary>
        /// <param name="popUpButton">Pop up button.</param>
        public static void ApplyFontMenuItemStyle(NSPopUpButton popUpButton, bool needFont = false)
        {
            // Only the selected item is restyled. needFont=false renders it in the system font.
            if (popUpButton.SelectedItem is NSMenuItem selectedItem && !selectedItem.IsSeparatorItem)
            {
                selectedItem.AttributedTitle = getAttributedString(selectedItem.Title, needFont);
            }
        }

        /// <summary>
        /// true moves each tooltip into the title and clears the tooltip, so the names show. false
        /// moves the title into the tooltip and blanks the title, so only images show. The two
        /// modes undo each other. This applies to every item, but only when something is selected.
        /// </summary>
        public static void ApplyPathFittingMenuItemStyle(NSPopUpButton popUpButton, bool needDetail)
        {
            if (popUpButton.SelectedItem is NSMenuItem selectedItem)
            {
                foreach (NSMenuItem item in popUpButton.Menu.Items)
                {
                    if (needDetail)
                    {
                        if (!string.IsNullOrEmpty(item.ToolTip))
                        {
                            item.Title = item.ToolTip;
                        }
                        item.ToolTip = "";
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(item.ToolTip))
                        {
                            item.ToolTip = item.Title;
                        }
                        item.Title = "";
                    }
                }
            }
        }

        private static NSAttributedString getAttributedString(string title, bool needFont)
        {
            // Falls back to the system font when needFont is false, when no font has that name
            // (null), or when the font is a symbol font.
            var font = NSFont.FromFontName(title, fontSize);
            if (!needFont || font == null || shouldUseDefualtFont(title))
            {
                font = NSFont.UserFontOfSize(fontSize);
            }
            var attributedString = new NSMutableAttributedString(title);
            NSMutableParagraphStyle paragraph = new NSMutableParagraphStyle();
            // title.Length counts UTF-16 units, the same unit NSRange uses, so the range covers
            // the whole string.
            NSRange fullRange = new NSRange(0, title.Length);
            paragraph.LineBreakMode = NSLineBreakMode.TruncatingTail;
            attributedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, paragraph, fullRange);
            attributedString.AddAttribute(NSStringAttributeKey.Font, font, fullRange);
            return attributedString;
        }

        /// <summary>
        /// 通常の人が利用しないだろうと思って、とりあえずシステムのフォントにしていたvfintので強制的にシステムのフォントを使用する
        /// </summary>
        /// <returns><c>true</c>, if default trait was shouldused, <c>false</c> otherwise.</returns>
        /// <param name="title">Title.</param>
        private static bool shouldUseDefualtFont(string title)
        {
            // A CTFont is looked up by the title as a font name, with size 0. A symbolic stylistic
            // class makes the caller show that name in the system font.
            var ctFont = new CoreText.CTFont(title, 0);
            return ctFont.GetTraits().StylisticClass == CoreText.CTFontStylisticClass.Symbolic;
        }
    }
}
