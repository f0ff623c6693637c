/*
 * Tracks, in one lazily created shared instance, which file the program is working on: either a
 * loaded path or a name for a newly created file. SetFileState stores the state and raises
 * FileStateUpdated. Setting NewFileName re-runs SetFileState with the current values, so listeners
 * also hear about name changes.
 */
namespace TORMENEX.Core.Model
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Necessary here.")]
    public class FileStateManager
    {
        private static FileStateManager instance;

        private string newFileName;

        public static FileStateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FileStateManager();
                }

                return instance;
            }
        }

        public string CurrentFilePath { get; private set; }

        /// <summary>
        /// Uses the file name of the loaded path when there is one, so a path ending in
        /// reports\a.txt gives a.txt, and a as the name without extension; with no path it falls
        /// back to NewFileName.
        /// </summary>
        public string CurrentFileName
        {
            get
            {
                if (this.CurrentFilePath != null)
                {
                    return Path.GetFileName(this.CurrentFilePath);
                }

                return this.NewFileName;
            }
        }

        public string CurrentFileNameWithoutExtension
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.CurrentFileName);
            }
        }

        public string NewFileName
        {
            get
            {
                return this.newFileName;
            }

            set
            {
                this.newFileName = value;

                this.SetFileState(this.IsNewCreate, this.CurrentFilePath);
            }
        }

        public bool IsNewCreate { get; private set; }

        /// <summary>
        /// Leaving out loadedFilePath clears the current path.
        /// </summary>
        public void SetFileState(bool isNewCreate, string loadedFilePath = null)
        {
            this.IsNewCreate = isNewCreate;
            this.CurrentFilePath = loadedFilePath;

            this.FileStateUpdated?.Invoke();
        }

        public event Action FileStateUpdated;
    }
}
