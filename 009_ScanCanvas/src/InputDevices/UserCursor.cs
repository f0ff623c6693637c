/*
 * Keeps a registry of named WPF cursors and applies them to elements or to the whole application.
 * The generic overloads turn any key, such as an enum value, into its ToString text, so enum keys
 * and their name strings refer to the same entry. Register refuses non-Cursor objects and names
 * already taken. Assign sets an element's cursor only for registered names. CursorToCursorType
 * maps a cursor back to a CursorTypes value through its registered name.
 */
using ScanCanvas;
using static ScanCanvas.Global;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace ScanCanvas.InputDevices
{
    public class UserCursor : IUserCursor
    {
        private Dictionary<string, Cursor> mUserCursors = null;

        public UserCursor()
        {
            mUserCursors = new Dictionary<string, Cursor>();
        }

        private FrameworkElement AsElement(object target)
        {
            // A PanelWrapper is unwrapped to its container. Any other non-element object becomes
            // null, and the callers then do nothing.
            if (target is ScanCanvas.Canvas.PanelWrapper)
            {
                return (target as ScanCanvas.Canvas.PanelWrapper).Container;
            }
            return target as FrameworkElement;
        }

        public bool Assign<T>(T name, object target, bool force = false)
        {
            return Assign(name.ToString(), target, force);
        }

        public bool Assign(string name, object target, bool force = false)
        {
            FrameworkElement elem = AsElement(target);
            if (elem != null && mUserCursors.ContainsKey(name))
            {
                elem.Cursor = mUserCursors[name];
                // With force true, the element's cursor also overrides the cursors of its
                // children.
                elem.ForceCursor = force;
                return true;
            }
            return false;
        }

        public void Unassign(object target)
        {
            FrameworkElement elem = AsElement(target);
            if (elem != null)
            {
                // A null cursor lets the element inherit its parent's cursor again.
                elem.Cursor = null;
            }
        }

        public bool Registered<T>(T name)
        {
            return Registered(name.ToString());
		}

        public bool Registered(string name)
        {
			return mUserCursors.ContainsKey(name);
		}

        public bool Register<T>(T name, object cursor)
        {
            return Register(name.ToString(), cursor);
        }

        public bool Register(string name, object cursor)
        {
            Cursor c = cursor as Cursor;
            // A duplicate name returns false and keeps the first registration.
            if (c != null && !Registered(name))
            {
                mUserCursors.Add(name, c);
                return true;
            }
            return false;
        }

        public bool Unregister<T>(T name)
        {
            return Unregister(name.ToString());
        }

        public bool Unregister(string name)
        {
            // Returns false when the name is not registered.
            return mUserCursors.Remove(name);
        }

        public void SetGlobal<T>(T name)
		{
            SetGlobal(name.ToString());
        }

        public void SetGlobal(string name)
        {
            // An unregistered name falls back to the Arrow cursor type instead of leaving the
            // current cursor.
            Cursor c = GetCursor(name);
            if (c == null)
            {
                ScanCanvas.Global.InputDevices.Mouse.Cursor = CursorTypes.Arrow;
            }
            else
            {
                // A registered cursor becomes the global override through MouseDevice.
                MouseDevice.RawCursor = c;
            }
        }

        public object GetCursor<T>(T name)
        {
            return GetCursor(name.ToString());
        }

        public Cursor GetCursor(string name)
        {
            if (!Registered(name)) return null;
            return mUserCursors[name];
		}

        internal string CursorToName(Cursor cursor)
        {
            foreach (KeyValuePair<string, Cursor> item in mUserCursors)
            {
                // The match uses reference equality. If one cursor is registered under several
                // names, the first name in enumeration order is returned.
                if (item.Value == cursor)
                {
                    return item.Key;
                }
            }
            return "";
        }

        internal CursorTypes? CursorToCursorType(Cursor cursor)
        {
            CursorTypes res;
			string name = CursorToName(cursor);
			// Names such as "Arrow" parse by member name, case-sensitively. Numeric names like "2"
			// also parse, as enum values. Any other name gives null.
			if (CursorTypes.TryParse<CursorTypes>(name, out res))
			{
                return res;
            }
            return null;
        }
    }
}
