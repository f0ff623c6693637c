/*
 * Mac UI helpers: OS version checks, building NSMenu trees from context-menu items, greedy word
 * wrapping of text to a pixel width, and NSArray enumeration. SimpleWordWrap gives WordWrap a
 * predicate that measures each candidate line with GetTextSize against the width. It then joins
 * the lines WordWrap yields with newlines.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AppKit;
using TORMENEX.Core.Interface;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Utils
{
    public static class CommonUtil
    {
        public static bool ProxyDisabled => AppDelegate.ProxyDisabled;

        public static bool IsAfterHighSierra
        {
            // True on macOS 10.13 and any later version.
            get => NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion(new NSOperatingSystemVersion(10, 13, 0));
        }

        public static bool IsSierra
        {
            // True only on 10.12.x, unlike the at-least check above.
            get => NSProcessInfo.ProcessInfo.OperatingSystemVersion is NSOperatingSystemVersion osv && osv.Major == 10 && osv.Minor == 12;
        }

        /// <summary>
        /// Items that have children become submenus, built recursively with the same target. A leaf
        /// gets a click handler and check state only if its command can execute for the target when
        /// the menu is built. Otherwise it is added without a handler.
        /// </summary>
        public static void MakeMenuListFromList(ObservableCollection<IContextMenuItemContext> list, NSMenu parent, object target = null)
        {
            foreach (var item in list)
            {
                NSMenuItem menu = null;
                if (item.IsSeparator)
                {
                    menu = NSMenuItem.SeparatorItem;
                }
                else
                {
                    menu = new NSMenuItem(item.DisplayName);
                    if (item.Children.Count > 0)
                    {
                        menu.Submenu = new NSMenu();
                        MakeMenuListFromList(item.Children, menu.Submenu, target);
                    }
                    else
                    {
                        if (item.Command.CanExecute(target))
                        {
                            menu.Activated += (sender, e) => item.Command.Execute(target);
                            menu.State = item.IsChecked ? NSCellStateValue.On : NSCellStateValue.Off;
                        }
                    }
                }
                parent.AddItem(menu);
            }
        }

        /// <summary>
        /// Greedy wrap. A candidate that fails the check is cut back to earlier spaces until it
        /// fits or has no space left, then trimmed one character at a time down to one character.
        /// The line is yielded and the remainder trimmed. Example: "ab cd" where only two
        /// characters fit: the space at index 2 gives "ab", then "cd" follows. A single character
        /// is yielded even if it fails.
        /// </summary>
        private static IEnumerable<string> WordWrap(string str, Func<string, bool> check)
        {
            var line = str;
            while (str.Length > 0)
            {
                var index = str.Length;
                while (!check(line) && line.Contains(" "))
                {
                    index = str.LastIndexOf(" ", index - 1, StringComparison.CurrentCulture);
                    line = str.Substring(0, index);
                }
                while (line.Length > 1 && !check(line))
                {
                    line = line.Substring(0, line.Length - 1);
                }
                yield return line;
                str = str.Substring(line.Length).Trim();
                line = str;
            }
        }

        public static CGSize GetTextSize(string text, NSFont font)
        {
            return new NSAttributedString(text, font).Size;
        }

        private static bool CheckWidth(string str, NSFont font, double width)
        {
            return GetTextSize(str, font).Width <= width;
        }

        public static NSString SimpleWordWrap(string str, NSFont font, double width)
        {
            // lines is lazy and is enumerated by both SkipLast and LastOrDefault, so the wrapping
            // and text measuring run twice.
            var lines = WordWrap(str, line => CheckWidth(line, font, width));
            var result = new NSMutableString();
            foreach (var line in lines.SkipLast(1))
            {
                result.Append(new NSString(line));
                result.Append(new NSString(Environment.NewLine));
            }
            // Empty input yields no lines, so LastOrDefault returns null and an empty string is
            // appended.
            result.Append(new NSString(lines.LastOrDefault() ?? string.Empty));
            return result;
        }

        public static List<T> ToList<T>(this NSArray array) where T : NSObject
        {
            return Enumerate<T>(array).ToList();
        }

        public static IEnumerable<T> Enumerate<T>(this NSArray array) where T : NSObject
        {
            // A nuint index matches the type of NSArray.Count.
            for (nuint i = 0; i < array.Count; i++)
            {
                yield return array.GetItem<T>(i);
            }
        }
    }
}
