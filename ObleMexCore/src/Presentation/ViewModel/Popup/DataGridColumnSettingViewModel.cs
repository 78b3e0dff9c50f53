/*
 * Lets the user choose which columns of a data grid are shown and in what order, and stores that
 * choice per list type. SetParameters must run first. It takes the list type from the first
 * parameter and loads the saved enabled columns into Columns in their stored order. The view
 * toggles visibility and moves items within Columns. Save turns the current positions into display
 * indexes, persists them, notifies listeners and closes the popup.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Infrastructure.Enums;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.Service.Interface;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Application.Util;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
    public class DataGridColumnSettingViewModel : ManagerViewModelBase
    {
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The enum name is the key for both ViewSettingHelper.Load and ViewSettingHelper.Save, so
        /// one list type reads back what it last wrote.
        /// </summary>
        private DataListType DataListType { get; set; } = DataListType.None;

        public ObservableCollection<DataGridColumnSetting> Columns { get; } = new ObservableCollection<DataGridColumnSetting>();

        #region Command Hanlder

        private ICommand _saveCommand;

        public ICommand SaveCommand =>
            _saveCommand ?? (_saveCommand = new RelayCommand(Save));

        #endregion

        #region Constructor

        public DataGridColumnSettingViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public DataGridColumnSettingViewModel()
        {
            // At run time this constructor throws, so working instances must come from the
            // constructor that takes a navigation service.
            if (IsInDesignMode)
            {
                Columns.Add(new DataGridColumnSetting {Header = "컬럼1", IsVisible = true});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼2", IsVisible = false});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼명이아주길어요", IsVisible = true});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼4", IsVisible = false});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼5", IsVisible = false});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼6", IsVisible = true});
                Columns.Add(new DataGridColumnSetting {Header = "컬럼7", IsVisible = true});
            }
            else
            {
                throw new DesignTimeConstructorException();
            }
        }

        #endregion

        #region Private Methods

        public override void SetParameters(params object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                // Enum.Parse reads the parameter's text form, so either an enum value or its name
                // as a string is accepted; an undefined name throws ArgumentException.
                DataListType = (DataListType) System.Enum.Parse(typeof(DataListType), parameters[0].ToString());
            }

            if (DataListType != DataListType.None)
            {
                var columns = ViewSettingHelper.Load(DataListType.ToString());
                // Disabled columns are left out, and the rest are listed by stored index, so
                // stored indexes 2, 0, 1 appear as 0, 1, 2. A null result from Load leaves Columns
                // empty.
                columns?.Where(c => c.IsEnabled)
                    .OrderBy(column => column.DisplayIndex)
                    .ForEach(column => Columns.Add(column));
            }
        }

        private void Save()
        {
            foreach (var column in Columns)
            {
                // Position in the collection becomes the new index. A column moved from third to
                // first is saved with 0, and the two it passed get 1 and 2.
                column.DisplayIndex = Columns.IndexOf(column);
            }
            ViewSettingHelper.Save(Columns, DataListType.ToString());
            // The class name is the token, so only recipients registered under that token learn
            // that this list type's columns changed.
            WeakReferenceMessenger.Default.Send(new DataListTypeMessage(DataListType), nameof(DataGridColumnSettingViewModel));

            var columnInfo = Columns
                .Where(column => column.IsVisible)
                .OrderBy(column => column.DisplayIndex)
                .Select(column => column.Header);
            // The event label is the visible headers in their new order joined by commas, such as
            // "A,B" when two columns are visible.
            WeakReferenceMessenger.Default.Send(new AnalyticsSendEventMessage(AnalyticsEvent.ColumnEdit, DataListType.ToString(), string.Join(",", columnInfo)));

            _navigationService.Remove(this);
        }

        #endregion
    }
}
