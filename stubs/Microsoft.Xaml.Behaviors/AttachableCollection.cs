// Stand-in for Microsoft.Xaml.Behaviors.Wpf, written for this project.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A collection that attaches its items to the object it is attached to: items added later are
    /// attached on adding, removed items are detached.
    /// </summary>
    public class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        private readonly List<T> _attachedItems = new();

        public AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }

            Detach();
            AssociatedObject = dependencyObject;
            SynchronizeItems();
        }

        public void Detach()
        {
            foreach (var item in _attachedItems)
            {
                item.Detach();
            }

            _attachedItems.Clear();
            AssociatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject != null)
            {
                SynchronizeItems();
            }
        }

        /// <summary>
        /// Detaches the items no longer in the collection, then attaches the new ones in collection
        /// order; this covers add, remove, replace and reset alike.
        /// </summary>
        private void SynchronizeItems()
        {
            foreach (var item in _attachedItems.Where(x => !Contains(x)).ToList())
            {
                item.Detach();
                _attachedItems.Remove(item);
            }

            foreach (var item in this.Where(x => !_attachedItems.Contains(x)).ToList())
            {
                _attachedItems.Add(item);
                item.Attach(AssociatedObject);
            }
        }

        protected override Freezable CreateInstanceCore() => new AttachableCollection<T>();
    }
}
