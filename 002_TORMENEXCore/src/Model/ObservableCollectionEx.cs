/*
 * The range methods write to the inner Items list, which raises nothing per item, then report the
 * whole batch through OnCollectionReset. The suppression flag is checked only in
 * OnCollectionChanged. While suppressed, the Count and Item[] property changes still go out, but
 * collection change events are dropped and their occurrence is remembered.
 */
namespace TORMENEX.Core.Model
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// ObservableCollection with range changes and suppressible notifications.
    /// While suppressed, changes are collected and reported as one Reset when resumed.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        private bool supressNotification;

        private bool notificationSupressed;

        public virtual bool SupressNotification
        {
            get
            {
                return this.supressNotification;
            }

            set
            {
                this.supressNotification = value;

                // The flag is stored before the reset, so the Reset passes OnCollectionChanged's
                // check. If nothing was dropped, resuming raises nothing.
                if (!value && this.notificationSupressed)
                {
                    this.notificationSupressed = false;
                    this.OnCollectionReset();
                }
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            // ToList takes a snapshot first, so items drawn from this same collection can be
            // passed without it changing during enumeration.
            foreach (var item in items.ToList())
            {
                this.Items.Add(item);
            }

            // An empty batch still raises a Reset.
            this.OnCollectionReset();
        }

        public void InsertRange(int index, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                // index++ keeps the batch in order: inserting [a, b] at 2 puts a at 2 and b at 3.
                this.Items.Insert(index++, item);
            }

            this.OnCollectionReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                // Removes the first equal occurrence of each item; items that are not present are
                // skipped.
                this.Items.Remove(item);
            }

            this.OnCollectionReset();
        }

        protected void OnCollectionReset()
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.supressNotification)
            {
                this.notificationSupressed = true;
                return;
            }

            base.OnCollectionChanged(e);
        }
    }
}
