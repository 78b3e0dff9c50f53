/*
 * Hands out one SortedCollectionView per source object, and that view lives for as long as the
 * source does. The view re-raises the source's change notifications. It rebuilds its list from
 * Filter and SortDescriptions on every read, and raises a Reset on Refresh or when a DeferRefresh
 * scope is disposed, so anything bound to it reads it again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

// Test-only shim (see the project file): the default collection view that the view models sort
// their lists through. It filters and sorts the source by its SortDescriptions (property paths)
// each time it is enumerated; grouping and the current item are not kept.
namespace System.Windows.Data
{
    public class CollectionViewSource
    {
        /// <summary>
        /// Entries are keyed by reference and vanish when their source is collected; the view's own
        /// reference to its source does not keep that source alive.
        /// </summary>
        private static readonly ConditionalWeakTable<object, ICollectionView> _views = new ConditionalWeakTable<object, ICollectionView>();

        /// <summary>
        /// One view per source, as WPF shares the default view among everything bound to it.
        /// </summary>
        public static ICollectionView GetDefaultView(object source) =>
            source is IEnumerable items ? _views.GetValue(source, _ => new SortedCollectionView(items)) : null;

        private sealed class SortedCollectionView : ICollectionView
        {
            public SortedCollectionView(IEnumerable source)
            {
                SourceCollection = source;
                if (source is INotifyCollectionChanged changing)
                {
                    // Source changes are re-raised with the view as the sender.
                    changing.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
                }
            }

            public IEnumerable SourceCollection { get; }
            public SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();
            public Predicate<object> Filter { get; set; }
            public CultureInfo Culture { get; set; }
            public bool CanFilter => true;
            public bool CanSort => true;
            public bool CanGroup => false;
            public ObservableCollection<GroupDescription> GroupDescriptions { get; } = new ObservableCollection<GroupDescription>();
            public ReadOnlyObservableCollection<object> Groups => null;
            /// <summary>
            /// Builds the whole filtered and sorted list just to test for a first item.
            /// </summary>
            public bool IsEmpty => !GetEnumerator().MoveNext();
            public object CurrentItem => null;
            public int CurrentPosition => -1;
            public bool IsCurrentAfterLast => false;
            public bool IsCurrentBeforeFirst => true;

            public event NotifyCollectionChangedEventHandler CollectionChanged;
            public event EventHandler CurrentChanged { add { } remove { } }
            public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }

            public IEnumerator GetEnumerator()
            {
                var items = SourceCollection.Cast<object>().Where(i => Filter?.Invoke(i) ?? true);
                // System.Collections.Comparer compares through IComparable in the view's culture,
                // or the current culture when none is set; null sorts before any value.
                var culture = new Comparer(Culture ?? CultureInfo.CurrentCulture);
                var comparer = Comparer<object>.Create(culture.Compare);
                IOrderedEnumerable<object> sorted = null;
                // The first description starts an OrderBy and each later one adds a ThenBy. So
                // Name ascending, then Age descending, sorts by Name and then by Age among equal
                // names; LINQ sorting is stable, so full ties keep source order.
                foreach (var sort in SortDescriptions)
                {
                    // Each iteration captures its own sort, so every key reads its own property
                    // path.
                    Func<object, object> key = i => Value(i, sort.PropertyName);
                    var descending = sort.Direction == ListSortDirection.Descending;
                    sorted = sorted == null
                        ? (descending ? items.OrderByDescending(key, comparer) : items.OrderBy(key, comparer))
                        : (descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
                }
                // Without descriptions the filtered source order is kept; the list is a snapshot,
                // so source changes after this point do not affect the enumeration.
                return (sorted ?? items).ToList().GetEnumerator();
            }

            private static object Value(object item, string path)
            {
                foreach (var name in path.Split('.'))
                {
                    // A missing property or a null along the path yields null; for example,
                    // Customer.Name on an item whose Customer is null gives null.
                    item = item?.GetType().GetProperty(name)?.GetValue(item);
                }
                return item;
            }

            public void Refresh() =>
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            /// <summary>
            /// Nothing is actually deferred; disposing the scope raises one Reset.
            /// </summary>
            public IDisposable DeferRefresh() => new Deferred(this);
            /// <summary>
            /// Because it enumerates the view, Contains respects Filter.
            /// </summary>
            public bool Contains(object item) => this.Cast<object>().Contains(item);
            /// <summary>
            /// Moving the current item is not supported and reports false.
            /// </summary>
            public bool MoveCurrentTo(object item) => false;
            public bool MoveCurrentToFirst() => false;
            public bool MoveCurrentToLast() => false;
            public bool MoveCurrentToNext() => false;
            public bool MoveCurrentToPrevious() => false;
            public bool MoveCurrentToPosition(int position) => false;

            private sealed class Deferred : IDisposable
            {
                private readonly SortedCollectionView _view;
                public Deferred(SortedCollectionView view) => _view = view;
                public void Dispose() => _view.Refresh();
            }
        }
    }
}
