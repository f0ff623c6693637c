/*
 * Holds an object-mode menu entry with a selection state the view can bind to, and an availability
 * check.
 */
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

namespace RenveLor.Core.DisplayObjects
{
    public class ObjectModeDisplayObject : ImageTextDisplayObject
    {
        public ObjectTypes Type { get; set; }

        public bool isSelected = false;
        /// <summary>
        /// The setter raises a change notification so bound views update their highlight.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                this.isSelected = value;
                this.RaisePropertyChanged(() => this.IsSelected);
            }
        }

        public bool IsActivated
        {
            get
            {
                // Every type other than Rhinestone is available; Rhinestone depends on its
                // activation flag.
                return this.Type != ObjectTypes.Rhinestone || CanvasAccessUtil.ActivatedRhinestone;
            }
        }
    }
}
