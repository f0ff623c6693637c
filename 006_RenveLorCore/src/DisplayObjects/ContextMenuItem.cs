/*
 * Describes one context menu entry: either a command item with a display name and an empty child
 * collection for submenus, or a separator built by the parameterless constructor with no command
 * and no children. Visibility always reads true and IsChecked reads false here; subclasses may
 * override IsChecked to compute a checked mark.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TORMENEX.Core.Interface;

namespace RenveLor.Core.DisplayObjects
{
    public class ContextMenuItem : IContextMenuItemContext
    {
        private System.Windows.Input.ICommand command;

        public ICommand Command
        {
            get { return command; }
            set { command = value; }
        }

        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public bool Visibility
        {
            get
            {
                return true;
            }
            set
            {
                // Any assignment throws NotImplementedException, so Visibility stays true for
                // every item.
                throw new NotImplementedException();
            }
        }

        public ContextMenuItem(string name, System.Windows.Input.ICommand command)
        {
            this.DisplayName = name;
            this.Command = command;
            this.IsSeparator = false;
            this.Children = new ObservableCollection<IContextMenuItemContext>();
        }

        /// <summary>
        /// For separators Children is null rather than empty, so code walking submenus must test
        /// for null before enumerating.
        /// </summary>
        public ContextMenuItem()
        {
            this.DisplayName = "";
            this.Command = null;
            this.IsSeparator = true;
            this.Children = null;
        }

        private bool isSeparator;

        public bool IsSeparator
        {
            get { return isSeparator; }
            set { isSeparator = value; }
        }

        private ObservableCollection<IContextMenuItemContext> children;

        public ObservableCollection<IContextMenuItemContext> Children
        {
            get { return children; }
            set { children = value; }
        }


        public virtual bool IsChecked
        {
            get
            {
                return false;
            }
        }
    }
}
