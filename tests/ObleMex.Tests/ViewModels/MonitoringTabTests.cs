/*
 * Tests the monitoring tab host, which starts with one pinned default tab and allows at most three
 * docked or floating tabs. The constructor signs in and builds a fresh host; xUnit creates a new
 * instance per test and disposes it afterwards, and Dispose closes every docked tab. Tab order is
 * read through the default collection view, the order the tab strip shows, and a tab counts as
 * refreshing when a polling entry's action targets it.
 */
using System;
using System.Linq;
using System.Windows.Data;
using ChromeTabs;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel;
using ObleMex.Core.Presentation.ViewModel.Page;
using ObleMex.Core.Properties;
using ObleMex.Tests.Core;
using Xunit;

namespace ObleMex.Tests.ViewModels
{
    /// <summary>
    /// Monitoring tabs: add (at most 3), close, float, dock and reorder.
    /// </summary>
    public class MonitoringTabTests : IDisposable
    {
        private readonly MonitoringTabViewModel _tabs;

        public MonitoringTabTests()
        {
            CoreServices.SignedIn();
            _tabs = CoreServices.Get<MonitoringTabViewModel>();
        }

        public void Dispose()
        {
            // Closing removes items from DockingItems, so the loop walks a copy.
            foreach (var tab in _tabs.DockingItems.ToList())
            {
                _tabs.CloseDockingItemCommand.Execute(tab);
            }
        }

        private FloatableTabViewModelBase Tab(int position) => Shown()[position];

        /// <summary>
        /// Goes through the default view, so reorders and sorting show up here even if the
        /// underlying collection keeps its own order.
        /// </summary>
        private FloatableTabViewModelBase[] Shown() =>
            CollectionViewSource.GetDefaultView(_tabs.DockingItems).Cast<FloatableTabViewModelBase>().ToArray();

        /// <summary>
        /// Matched by delegate target, so a closed tab must have removed its own polling entry for
        /// this to be false.
        /// </summary>
        private static bool IsPolled(FloatableTabViewModelBase tab) =>
            CoreServices.Get<IPollingService>().Pollings.Any(p => p.PollingAction.Target == tab);

        [Fact]
        public void AddingStopsAtThreeTabsAndClosingOneFreesItsSlot()
        {
            // The default tab plus two added ones makes three, the limit.
            _tabs.AddDockingItemCommand.Execute(null);
            _tabs.AddDockingItemCommand.Execute(null);
            var full = _tabs.AddDockingItemCommand.CanExecute(null);
            var closed = Tab(1);

            // Closes the middle tab of the three.
            _tabs.CloseDockingItemCommand.Execute(closed);

            Assert.False(full);
            Assert.True(_tabs.AddDockingItemCommand.CanExecute(null));
            Assert.False(IsPolled(closed));
            // The tab added after the default one carries a "○ " prefix on the shared name.
            Assert.Equal(new[] { Resources.monitoring_view, $"○ {Resources.monitoring_view}" }, Shown().Select(t => t.TabName));
            // Tab numbers are reassigned after the close, leaving no gap.
            Assert.Equal(new[] { 0, 1 }, Shown().Select(t => t.TabNumber));
            var added = (MonitoringViewModel)Tab(1);
            // An added tab starts with manual refresh, not real-time monitoring.
            Assert.Equal(MonitoringInterval.Manual, added.SelectedMonitoringInterval);
            Assert.False(added.IsRealTimeMonitoring);
        }

        [Fact]
        public void FloatingTabKeepsItsSlotAndDocksBackSelected()
        {
            _tabs.AddDockingItemCommand.Execute(null);
            _tabs.AddDockingItemCommand.Execute(null);
            var tab = Tab(1);

            // A floating tab is no longer docked, so closing it from the dock leaves it alive.
            _tabs.FloatItemCommand.Execute(tab);
            _tabs.CloseDockingItemCommand.Execute(tab);
            var floating = (Docked: _tabs.DockingItems.Contains(tab), CanAdd: _tabs.AddDockingItemCommand.CanExecute(null), Polled: IsPolled(tab));
            _tabs.CloseFloatingItemCommand.Execute(tab);
            _tabs.DockItemCommand.Execute(tab);

            // While floating, the tab keeps its slot, so adding is still blocked, and it keeps
            // polling.
            Assert.Equal((false, false, true), floating);
            // Docking it back selects it.
            Assert.Same(tab, _tabs.SelectedDockingItem);
            Assert.Contains(tab, Shown());
            Assert.False(_tabs.AddDockingItemCommand.CanExecute(null));
        }

        [Fact]
        public void ReorderMovesTabToItsDropPosition()
        {
            _tabs.AddDockingItemCommand.Execute(null);
            _tabs.AddDockingItemCommand.Execute(null);
            var (first, second, third) = (Tab(0), Tab(1), Tab(2));

            // Moves the tab at position 1 to position 2.
            _tabs.ReorderDockingItemsCommand.Execute(new TabReorder(1, 2));

            Assert.Equal(new[] { first, third, second }, Shown());
            // Tab numbers follow the new order.
            Assert.Equal(new[] { 0, 1, 2 }, Shown().Select(t => t.TabNumber));
        }

        [Fact]
        public void PinnedDefaultTabStaysFirst()
        {
            _tabs.AddDockingItemCommand.Execute(null);
            var (pinned, added) = (Tab(0), Tab(1));

            // Dropping a tab at position 0 is refused, and the pinned default stays first.
            _tabs.ReorderDockingItemsCommand.Execute(new TabReorder(1, 0));

            Assert.True(pinned.IsPinned);
            Assert.Equal(new[] { pinned, added }, Shown());
        }

        [Fact]
        public void SelectingTabStopsTheOthersRefresh()
        {
            // The default tab is already polling before anything is added.
            var first = (MonitoringViewModel)Tab(0);
            var polling = CoreServices.Get<IPollingService>().Pollings.Single(p => p.PollingAction.Target == first);
            var refreshedAtStart = polling.IsPolling;
            _tabs.AddDockingItemCommand.Execute(null);

            // Selecting another tab stops the first tab's polling.
            _tabs.SelectedDockingItem = Tab(1);

            Assert.True(refreshedAtStart);
            Assert.False(polling.IsPolling);
        }
    }
}
