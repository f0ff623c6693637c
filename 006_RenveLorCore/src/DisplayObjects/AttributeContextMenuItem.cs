/*
 * Adds a checked state to a context menu item, computed on every read by passing the current
 * TargetObject to the delegate given at construction, so the mark follows whichever layer is
 * assigned.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Core.DisplayObjects
{
    public class AttributeContextMenuItem : ContextMenuItem
    {
        private Func<LayerDisplayObject, bool> getCheckedFunc;

        public AttributeContextMenuItem(string name, ICommand command, Func<LayerDisplayObject, bool> getCheckedFunc) : base(name, command)
        {
            this.getCheckedFunc = getCheckedFunc;
        }

        /// <summary>
        /// 通过TargetObject判断MenuItem的显示状态
        /// </summary>
        public LayerDisplayObject TargetObject {
            get;
            set;
        }

        public override bool IsChecked
        {
            get
            {
                // Reports unchecked while no target is assigned or no delegate was supplied, so
                // the delegate never receives a null layer.
                if (this.TargetObject == null || this.getCheckedFunc == null)
                {
                    return false;
                }
                return this.getCheckedFunc(this.TargetObject);
            }
        }

        
    }
}
