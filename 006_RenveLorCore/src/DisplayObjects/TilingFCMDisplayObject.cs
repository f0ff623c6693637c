/*
 * Represents one tile file produced when a design is split into a grid. Each tile stores its
 * zero-based column and row and builds its file name from them. It gathers tiling errors and
 * export warnings and errors into one message prefixed with that file name. The extension method
 * joins the messages from all tiles into one summary.
 */
using RenveLor.Core.Models;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using System;
using System.Collections.Generic;
using System.Linq;
using static ScanCanvas.Fcmx.FcmExportReturnValue;

namespace RenveLor.Core.DisplayObjects
{
    public class TilingFCMDisplayObject : MvxNotifyPropertyChanged
    {
        private int col;
        private int row;
        private string name;

        public string ThumbnailImage { get; set; }
        public FcmExportReturnValue FcmRet { get; set; }

        public List<FreeFormCombinerError> TilingError { get; set; }

        public TilingFCMDisplayObject(string name, int column, int row, List<FreeFormCombinerError> error, string thumbnail = null, FcmExportReturnValue fcmRet = null)
        {
            this.col = column;
            this.row = row;
            this.name = name;
            this.FcmRet = fcmRet;
            this.ThumbnailImage = thumbnail;
            this.TilingError = error;
        }
        /// <summary>
        /// There is only a setter; it raises a notification for FileName because the visible name
        /// is derived from this value.
        /// </summary>
        public string Name
        {
            set
            {
                this.name = value;
                this.RaisePropertyChanged(() => this.FileName);
            }
        }
        public string FileName
        {
            get
            {
                return GetFileName(this.name, this.col, this.row);
            }
        }

        /// <summary>
        /// The column becomes a letter counted from 'A', and the row is shown one-based with two
        /// digits. For example, column 2, row 0 and name "x" give "C01_x.fcm".
        /// </summary>
        private static string GetFileName(string name, int column, int row)
        {
            char colChar = (char)((int)'A' + column);
            return string.Format("{0}{1:00}_{2}.fcm", colChar, row+1, name);
        }

        /// <summary>
        /// Returns true when this tile sits at the given grid position.
        /// </summary>
        public bool Check(int col, int row)
        {
            return (this.col == col) && (this.row == row);
        }

        public bool HasWarning
        {
            get
            {
                return !String.IsNullOrEmpty(WarningMessage);
            }
        }

        public string WarningMessage
        {
            get
            {
                // Union drops duplicate messages, so a problem reported both as a tiling error and
                // as an export warning appears once.
                var ret = TilingError.Select(x => CanvasWorkspaceError.GetError(x));
                if (FcmRet != null)
                {
                    // note.ケガキ線のみ印刷 とチェックを入れた場合に以下を出力する目的。
                    // 以下を登録しない限り、ケガキ線は警告が出ない。
                    ret = ret.Union(FcmRet.Warnings.Select(x => CanvasWorkspaceError.GetError(x)));
                    ret = ret.Union(FcmRet.Errors.Select(x => CanvasWorkspaceError.GetError(x)));
                }

                // With no messages the result is empty, which makes HasWarning false and leaves
                // the tile out of GetWarning.
                if (ret.Count() != 0)
                {
                    return AppendFileName(CanvasWorkspaceError.ConcatErrors(ret));
                }
                return string.Empty;
            }
        }
        private string AppendFileName(string message)
        {
            return string.Format("{0}:{1}{2}", FileName, Environment.NewLine, message);
        }

    }

    public static class TilingFCMDisplayObjectExtension
    {
        // TilingFCMDisplayObjectのリストから警告文を取り出す
        public static string GetWarning(this List<TilingFCMDisplayObject> result)
        {
            // 警告がある場合は警告文を取り出して、なければ空文字を取り出す。
            return string.Join(Environment.NewLine, result.Select(res => res.WarningMessage).Where(str => !string.IsNullOrEmpty(str))).Trim();
        }
    }
}
