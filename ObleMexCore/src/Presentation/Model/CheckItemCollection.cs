/*
 * Wraps each item of type T with check and enable flags in an observable list. Checked and
 * unchecked views, counts and the all-checked flag are recomputed by scanning the list on every
 * read. CheckAllItems sets checks in bulk, skipping disabled entries when checking but clearing
 * every entry when unchecking.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObleMex.Core.Presentation.Model
{
    public class CheckItemCollection<T> : ObservableCollection<CheckItem<T>>
    {
        public IEnumerable<T> CheckedItems
        {
            get { return this.Where(i => i.IsChecked).Select(i => i.Item); }
        }

        public IEnumerable<T> UncheckedItems
        {
            get { return this.Where(i => !i.IsChecked).Select(i => i.Item); }
        }

        public int CheckedItemCount
        {
            get { return this.Count(i => i.IsChecked); }
        }

        public int EnabledItemCount
        {
            get { return this.Count(i => i.IsEnabled); }
        }

        /// <summary>
        /// True when the checked count equals the enabled count, so an empty list gives 0 == 0 and
        /// is treated as all checked.
        /// </summary>
        public bool IsAllChecked
        {
            get { return CheckedItemCount == EnabledItemCount; }
        }

        public void CheckAllItems(bool @checked)
        {
            if (@checked)
                CheckAll();
            else
                UncheckAll();
        }

        private void CheckAll()
        {
            foreach (var item in this)
            {
                if (item.IsEnabled)
                    item.IsChecked = true;
            }
        }

        private void UncheckAll()
        {
            foreach (var item in this)
            {
                item.IsChecked = false;
            }
        }
    }
}
