/*
 * Resolves a CursorKind to a WPF Cursor and registers it either with the global mouse user-cursor
 * registry under a caller-supplied key or with a tool for one of its states. Built-in kinds come
 * from the standard WPF cursor set. All other kinds are loaded from XAML vector resources and
 * converted into cursors. The two static lookup tables are filled once at type initialization and
 * shared by all instances.
 */
using System;
using System.Collections.Generic;

using RenveLor.Core.Services;

using ScanCanvas;
using static ScanCanvas.Global.InputDevices;

using System.Windows.Input;

using TORMENEX.Utils;

namespace RenveLor.Wpf.Services
{
    public class CursorService : ICursorService
    {
        /// <summary>
        /// Kinds served directly by System.Windows.Input.Cursors; this table is checked first, so a
        /// kind listed here never reaches the vector conversion.
        /// </summary>
        private static readonly Dictionary<CursorKind, Cursor> defaultCursorDictionary = new Dictionary<CursorKind, Cursor>
        {
            {CursorKind.Normal, System.Windows.Input.Cursors.Arrow },
            {CursorKind.Text, System.Windows.Input.Cursors.IBeam },
            {CursorKind.SizeNeSw, System.Windows.Input.Cursors.SizeNESW },
            {CursorKind.SizeNs, System.Windows.Input.Cursors.SizeNS },
            {CursorKind.SizeNwSe, System.Windows.Input.Cursors.SizeNWSE },
            {CursorKind.SizeWe, System.Windows.Input.Cursors.SizeWE },
            {CursorKind.Wait, System.Windows.Input.Cursors.Wait },
        };

        /// <summary>
        /// Relative URIs of XAML vector drawings for kinds missing from the default table; an entry
        /// is converted into a cursor each time it is requested.
        /// </summary>
        private static readonly Dictionary<CursorKind, Uri> customCursorDictionary = new Dictionary<CursorKind, Uri>
        {
            {CursorKind.Select, new Uri("/Resources/Cursor/cur_select.xaml", UriKind.Relative)},
            {CursorKind.MovelayoutImage, new Uri("/Resources/Cursor/cur_select_move.xaml",UriKind.Relative)},
            {CursorKind.MovePoint, new Uri("/Resources/Cursor/cur_select_move_point.xaml",UriKind.Relative)},
            {CursorKind.RotateHandle, new Uri("/Resources/Cursor/cur_rotate.xaml",UriKind.Relative)},
            {CursorKind.Hand, new Uri("/Resources/Cursor/cur_hand.xaml",UriKind.Relative)},
            {CursorKind.SelectHand, new Uri("/Resources/Cursor/cur_hand_clicked.xaml",UriKind.Relative)},
            {CursorKind.ZoomIn, new Uri("/Resources/Cursor/cur_zoom_in.xaml",UriKind.Relative)},
            {CursorKind.ZoomOut, new Uri("/Resources/Cursor/cur_zoom_out.xaml",UriKind.Relative)},
            {CursorKind.Path, new Uri("/Resources/Cursor/cur_path.xaml",UriKind.Relative)},
            {CursorKind.Freehand, new Uri("/Resources/Cursor/cur_freehand.xaml",UriKind.Relative)},
            {CursorKind.PathRhinestone, new Uri("/Resources/Cursor/cur_path_rhinestone.xaml",UriKind.Relative)},
            {CursorKind.QuickModeWeedingIncreaseCursor, new Uri("/Resources/Cursor/cur_stroke_increase.xaml",UriKind.Relative)},
            {CursorKind.QuickModeWeedingReduceCursor, new Uri("/Resources/Cursor/cur_stroke_reduce.xaml",UriKind.Relative)},
            {CursorKind.QuickModeWeedingEraseCursor, new Uri("/Resources/Cursor/cur_stroke_erase.xaml",UriKind.Relative)},
        };

        public void RegisterUserCursor<T>(T key, CursorKind cursorKind)
        {
            // The cursor is resolved before it is handed to the global registry under key; the
            // generic parameter lets any key type be used.
            ScanCanvas.Global.InputDevices.Mouse.UserCursor.Register(key, GetCursor(cursorKind));
        }

        public void RegisterToolModeCursor(IToolBase tool,int state,CursorKind cursorKind)
        {
            // The state value is passed through unchanged; what it means is up to the tool
            // receiving it.
            tool.RegistCursor(state, GetCursor(cursorKind));
        }

        private Cursor GetCursor(CursorKind cursorKind)
        {
            if (defaultCursorDictionary.ContainsKey(cursorKind))
            {
                return defaultCursorDictionary[cursorKind];
            }

            return GetCustomCursor(cursorKind);
        }

        private Cursor GetCustomCursor(CursorKind cursorKind)
        {
            // There is no caching here: every call runs the conversion on the vector resource
            // again.
            return VectorToCursorConverter.Convert(GetCursorUri(cursorKind));
        }

        private Uri GetCursorUri(CursorKind cursorKind)
        {
            // A kind found in neither table makes the indexer throw KeyNotFoundException.
            return customCursorDictionary[cursorKind];
        }
    }
}
