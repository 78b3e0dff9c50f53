/*
 * Manages a set of monitoring tabs on top of TabDockViewModelBase. It creates a pinned default
 * tab, adds further tabs under a free name prefix, and stops docked tabs before the selected one
 * is refreshed. The default collection view of DockingItems shows pinned tabs first, then orders
 * them by TabNumber. Undo and refresh actions reach the selected tab after the base handling.
 * Messages sent with this class name as token can stop every docked tab or refresh the selected
 * one.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.ViewModel.Page
{
    /// <summary>
    ///     MonitoringViewModel 관리
    /// </summary>
    public class MonitoringTabViewModel : TabDockViewModelBase
    {
        /// <summary>
        /// Prefixes tried in this order when an added tab is named.
        /// </summary>
        private readonly string[] _tabNamePrefixes = new[] { "◇", "○" };

        /// <summary>
        ///     빈 생성자. 디자이너에서만 사용.
        /// </summary>
        public MonitoringTabViewModel()
        {
            if (IsInDesignMode)
            {
                DockingItems.Add(new MonitoringViewModel {TabName = $"첫번째 탭"});
                DockingItems.Add(new MonitoringViewModel {TabName = $"두번째 탭"});
            }
            else
            {
                // Sorting is set on the shared default view before the first tab is added, so
                // every binding to that view sees pinned tabs first and then ascending TabNumber.
                var view = CollectionViewSource.GetDefaultView(DockingItems);
                view.SortDescriptions.Add(new SortDescription("IsPinned", ListSortDirection.Descending));
                view.SortDescriptions.Add(new SortDescription("TabNumber", ListSortDirection.Ascending));

                CreateDefaultTab();

                RegistMessenger();
            }
        }

        public override void OnUndoAction(UndoAction action)
        {
            base.OnUndoAction(action);

            SelectedDockingItem?.OnUndoAction(action);
        }

        public override void OnRefresh()
        {
            base.OnRefresh();

            SelectedDockingItem?.OnRefresh();
        }

        protected override void AddDockingItem()
        {
            var viewModel = ViewModelLocator.GetInstance<MonitoringViewModel>();
            // Added tabs start in manual, non-real-time mode; CreateDefaultTab does not set these
            // two values.
            viewModel.SelectedMonitoringInterval = Model.Enums.MonitoringInterval.Manual;
            viewModel.IsRealTimeMonitoring = false;

            viewModel.TabName = Resources.monitoring_view;

            // combine and check tab name conflict
            var items = DockingItems.Union(FloatingItems);
            // items is a lazy union of docked and floating tabs, evaluated again on each Any
            // check. For example, if a tab named with the first prefix is open but none with the
            // second, the new tab gets the second prefix. If both are taken, the loop ends without
            // a break and the plain resource name set earlier stays.
            foreach (var prefix in _tabNamePrefixes)
            {
                if (!items.Any(x => x.TabName?.StartsWith(prefix) ?? false))
                {
                    viewModel.TabName = $"{prefix} {Resources.monitoring_view}";
                    break;
                }
            }

            DockingItems.Add(viewModel);

            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.Monitoring_AddedTab));
        }

        protected override void OnDockingItemSelectionChanged()
        {
            // Every docked tab is stopped before the selected one is refreshed with false, whereas
            // the Refresh message passes true. Floating tabs are not part of this loop.
            StopDockingItemsMonitoring();

            (SelectedDockingItem as MonitoringViewModel)?.RefreshMonitoring(false);
        }

        private void RegistMessenger()
        {
            WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(MonitoringTabViewModel), (r, m) =>
            {
                if (m.Type == ViewModelMessageType.Stop)
                {
                    StopDockingItemsMonitoring();
                }
                else if (m.Type == ViewModelMessageType.Refresh)
                {
                    (SelectedDockingItem as MonitoringViewModel)?.RefreshMonitoring(true);
                }
            });
        }

        /// <summary>
        ///     모든 모니터링탭 정지
        /// </summary>
        private void StopDockingItemsMonitoring()
        {
            foreach (var value in DockingItems)
            {
                if (value is MonitoringViewModel monitoringViewModel)
                    monitoringViewModel.StopMonitoring();
            }
        }

        private void CreateDefaultTab()
        {
            var viewModel = ViewModelLocator.GetInstance<MonitoringViewModel>();
            viewModel.IsPinned = true;
            viewModel.TabName = Resources.monitoring_view;

            DockingItems.Add(viewModel);

            SelectedDockingItem = DockingItems.FirstOrDefault();
        }
    }
}
