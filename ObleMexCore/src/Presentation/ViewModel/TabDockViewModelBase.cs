/*
 * Manages floatable tabs split between a bindable docking collection and a private floating list,
 * with their combined count capped at MaxItemCount. View commands dock, float, close, add and
 * reorder tabs, and each membership change re-runs CheckAddableItem so CanAddDockingItem, and
 * through it the add command's enabled state, follows the count. TabNumber holds each docked tab's
 * position: the collection-changed handler numbers added tabs and renumbers the rest on other
 * changes, while reordering shifts numbers directly. The default collection view is refreshed
 * after these changes so it re-reads the numbers.
 */
using ChromeTabs;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.ViewModel.Message;

namespace ObleMex.Core.Presentation.ViewModel
{
    /// <summary>
    /// The base of tab and dock ViewModel
    /// </summary>
    public abstract class TabDockViewModelBase : ManagerViewModelBase
    {
        /// <summary>
        /// The max count of docking and floating tabs
        /// </summary>
        protected virtual int MaxItemCount { get; set; } = 3;

        /// <summary>
        /// Floating tabs
        /// </summary>
        protected List<FloatableTabViewModelBase> FloatingItems { get; } = new();

        /// <summary>
        /// Docking tabs
        /// </summary>
        public ObservableCollection<FloatableTabViewModelBase> DockingItems { get; } = new();

        /// <summary>
        /// The collection view of <see cref="DockingItems"/>
        /// </summary>
        private readonly ICollectionView _dockingItemsView;

        public TabDockViewModelBase()
        {
            // GetDefaultView returns the view WPF binds to for DockingItems, so reorder indexes
            // and renumbering follow the order that view shows.
            _dockingItemsView = CollectionViewSource.GetDefaultView(DockingItems);

            DockingItems.CollectionChanged += DockingItems_CollectionChanged;
            // Starts true because no tabs exist yet; CheckAddableItem keeps it in step after that.
            CanAddDockingItem = true;
        }

        /// <summary>
        /// Selected docking tab
        /// </summary>
        private FloatableTabViewModelBase _selectedDockingItem;
        public FloatableTabViewModelBase SelectedDockingItem
        {
            get => _selectedDockingItem;
            set
            {
                if (SetProperty(ref _selectedDockingItem, value))
                {
                    OnDockingItemSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Whether a new item can be added
        /// </summary>
        private bool _canAddDockingItem;
        public bool CanAddDockingItem
        {
            get => _canAddDockingItem;
            set
            {
                if (SetProperty(ref _canAddDockingItem, value))
                {
                    // Re-queries CanExecute so AddDockingItemCommand enables or disables along
                    // with this flag.
                    CommandHelper.NotifyCanExecuteChanged(this);
                }
            }
        }

        /// <summary>
        /// Add an item to docking tabs
        /// </summary>
        protected abstract void AddDockingItem();

        protected virtual void OnDockingItemSelectionChanged() { }

        #region Command
        private ICommand _reorderDockingItemsCommand = null;
        public ICommand ReorderDockingItemsCommand => _reorderDockingItemsCommand ??= new RelayCommand<TabReorder>(OnReorderDockingItems);
        private void OnReorderDockingItems(TabReorder reorder)
        {
            var oldIndex = reorder.FromIndex;
            var newIndex = reorder.ToIndex;

            // Indexes from the drag are applied against the view's order, not the raw collection
            // order.
            var item = _dockingItemsView.Cast<FloatableTabViewModelBase>().ToList();

            // The moved tab takes the target's number and the tabs in between shift one step
            // toward the gap. Example: numbers 0,1,2,3 with index 0 moved to 2 give the mover 2
            // and indexes 1 and 2 become 0 and 1.
            item[oldIndex].TabNumber = item[newIndex].TabNumber;

            if (newIndex > oldIndex)
            {
                for (var i = oldIndex + 1; i <= newIndex; i++)
                {
                    item[i].TabNumber--;
                }
            }
            else if (oldIndex > newIndex)
            {
                // Moving left, e.g. index 3 to 1 with numbers 0,1,2,3, gives the mover 1 and bumps
                // indexes 1 and 2 to 2 and 3.
                for (var i = newIndex; i < oldIndex; i++)
                {
                    item[i].TabNumber++;
                }
            }

            // Only item properties changed, not the collection, so the view must be refreshed to
            // pick up the new numbers.
            _dockingItemsView.Refresh();
        }

        private ICommand _dockItemCommand = null;
        public ICommand DockItemCommand => _dockItemCommand ??= new RelayCommand<FloatableTabViewModelBase>(OnDockItem);
        private void OnDockItem(FloatableTabViewModelBase obj)
        {
            // Adding raises CollectionChanged, which numbers the tab before it becomes the
            // selection.
            DockingItems.Add(obj);
            CheckAddableItem();
            SelectedDockingItem = obj;
        }

        private ICommand _addDockingItemCommand = null;
        public ICommand AddDockingItemCommand => _addDockingItemCommand ??= new RelayCommand(OnAddDockingItem, () => CanAddDockingItem);
        private void OnAddDockingItem()
        {
            // The count check runs after the subclass adds, so it includes the new tab.
            AddDockingItem();
            CheckAddableItem();
        }

        private ICommand _closeDockingItemCommand = null;
        public ICommand CloseDockingItemCommand => _closeDockingItemCommand ??= new RelayCommand<FloatableTabViewModelBase>(OnCloseDockingItem);
        private void OnCloseDockingItem(FloatableTabViewModelBase vm)
        {
            // Removal triggers the collection-changed handler, which renumbers the remaining tabs
            // from 0.
            DockingItems.Remove(vm);
            CheckAddableItem();
            _dockingItemsView.Refresh();

            // A tab that is still floating stays in use, so only tabs that are not floating are
            // cleaned up.
            if (!FloatingItems.Contains(vm))
            {
                vm.Cleanup();
            }
        }

        private ICommand _floatItemCommand = null;
        public ICommand FloatItemCommand => _floatItemCommand ??= new RelayCommand<object>(OnFloatItem);
        private void OnFloatItem(object item)
        {
            if (item is FloatableTabViewModelBase vm)
            {
                FloatingItems.Add(vm);
                CheckAddableItem();
                WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Monitoring_FloatingTab, null, null, 0L));
            }
        }

        private ICommand _closeFloatingItemCommand = null;
        public ICommand CloseFloatingItemCommand => _closeFloatingItemCommand ??= new RelayCommand<object>(OnCloseFloatingItem);
        private void OnCloseFloatingItem(object item)
        {
            if (item is FloatableTabViewModelBase vm)
            {
                // Frees a slot toward MaxItemCount; the tab itself is not cleaned up here.
                FloatingItems.Remove(vm);
                CheckAddableItem();
            }
        }
        #endregion

        /// <summary>
        /// Check if a new item can be added.
        /// </summary>
        private void CheckAddableItem()
        {
            var dockingCount = DockingItems.Count;
            var floatingCount = FloatingItems?.Count() ?? 0;

            // Example: with the default cap of 3, two docked tabs and one floating tab give 3 < 3,
            // which is false and disables adding.
            CanAddDockingItem = dockingCount + floatingCount < MaxItemCount;
        }

        private void DockingItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach(FloatableTabViewModelBase item in e.NewItems)
                {
                    // The first docked tab keeps 0; a later tab still at 0 gets one more than the
                    // highest number. Example: existing 0 and 1 plus a new tab give it 2.
                    if(DockingItems.Count > 1 && item.TabNumber == 0)
                    {
                        item.TabNumber = DockingItems.Max(x => x.TabNumber) + 1;
                    }
                }
            }
            else
            {
                // Any action other than Add renumbers every tab to its position in the view,
                // closing gaps left by removals.
                var newList = _dockingItemsView.Cast<FloatableTabViewModelBase>().ToList();

                foreach(var item in newList)
                {
                    item.TabNumber = newList.IndexOf(item);
                }
            }

            _dockingItemsView.Refresh();
        }
    }
}
