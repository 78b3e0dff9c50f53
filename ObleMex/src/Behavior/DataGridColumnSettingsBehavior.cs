/*
 * Persists a DataGrid's column order, widths and visibility through ViewSettingHelper under a key
 * taken from DataListType. On Loaded it starts tracking width changes and loads the stored layout,
 * reconciling it with the current columns by name. It saves on Unloaded, after a column is
 * reordered, and on the mouse release that follows a width change. A DataListTypeMessage sent
 * under the "DataGridColumnSettingViewModel" token reloads the layout when its list type matches
 * this grid's.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Control;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Model.Enums;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Helper;
using Microsoft.Xaml.Behaviors;

namespace ObleMex.Behavior;

public class DataGridColumnSettingsBehavior : Microsoft.Xaml.Behaviors.Behavior<DataGrid>
{
    /// <summary>
    /// The enum's text is the storage key, and only reload messages carrying the same value apply.
    /// </summary>
    public static readonly DependencyProperty DataListTypeProperty = DependencyProperty.Register(
        nameof(DataListType), typeof(DataListType), typeof(DataGridColumnSettingsBehavior),
        new PropertyMetadata(DataListType.None));

    public DataListType DataListType
    {
        get => (DataListType)GetValue(DataListTypeProperty);
        set => SetValue(DataListTypeProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        // In the designer no handlers are hooked up and no messages are registered.
        if (DesignerProperties.GetIsInDesignMode(this)) return;

        AssociatedObject.ColumnDisplayIndexChanged += AssociatedObject_ColumnDisplayIndexChanged;
        AssociatedObject.PreviewMouseLeftButtonUp += AssociatedObject_PreviewMouseLeftButtonUp;
        AssociatedObject.Loaded += AssociatedObject_Loaded;
        AssociatedObject.Unloaded += AssociatedObject_Unloaded;

        WeakReferenceMessenger.Default.Register<DataListTypeMessage, string>(this, "DataGridColumnSettingViewModel",
            (r, m) => { OnDataGridReload(m.ListType); });
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        CleanUp();
    }

    private void OnDataGridReload(DataListType type)
    {
        if (DataListType == type)
        {
            Load(type);
        }
    }

    #region Save

    /// <summary>
    /// Validation runs first, so a throw leaves the stored layout untouched; each column is stored
    /// with both its position in Columns (Index) and its displayed position.
    /// </summary>
    private void Save()
    {
        ValidateColumnSettings();

        var columnSettings = AssociatedObject.Columns.Select(c =>
        {
            var enabled = true;
            if (c is CustomDataGridTextColumn text)
            {
                // Only CustomDataGridTextColumn carries IsEnabled; any other column is saved as
                // enabled.
                enabled = text.IsEnabled;
            }
            
            return new DataGridColumnSetting
            {
                Name = DataGridColumnHelper.GetName(c),
                DisplayIndex = c.DisplayIndex < 0 ? AssociatedObject.Columns.IndexOf(c) : c.DisplayIndex,
                Index = AssociatedObject.Columns.IndexOf(c),
                Header = c.Header.ToString(),
                Width = c.ActualWidth,
                IsVisible = c.Visibility == Visibility.Visible,
                IsEnabled = enabled,
            };
        }).ToList();

        ViewSettingHelper.Save(columnSettings, DataListType.ToString());
    }

    /// <summary>
    /// Load matches saved entries to columns by name, so every name must be non-blank and unique;
    /// the first violation throws InvalidOperationException.
    /// </summary>
    private void ValidateColumnSettings()
    {
        var names = new HashSet<string>();
        foreach (var c in AssociatedObject.Columns)
        {
            var colName = DataGridColumnHelper.GetName(c);
            if (string.IsNullOrWhiteSpace(colName))
            {
                throw new InvalidOperationException($"컬럼 '{c.Header}' 의 Name이 비어 있습니다.");
            }

            if (!names.Add(colName))
            {
                throw new InvalidOperationException($"중복된 컬럼 이름이 존재합니다: {colName}");
            }
        }
    }
    #endregion

    #region Load

    /// <summary>
    /// True while Load assigns DisplayIndex values, so the ColumnDisplayIndexChanged events those
    /// assignments raise do not save a half-applied order.
    /// </summary>
    private bool _isBusy;

    /// <summary>
    /// Returns true only when a stored layout was applied. With nothing stored, the current layout
    /// is saved as the baseline; on any exception, including a legacy Index out of range, the error
    /// is reported, the stored entry deleted and the current layout saved instead.
    /// </summary>
    private bool Load(DataListType type)
    {
        try
        {
            _isBusy = true;
            var columnSettings = ViewSettingHelper.Load(type.ToString());
            if (columnSettings == null)
            {
                Save();
                return false;
            }

            // An empty name on the first entry marks the older format, which matches columns by
            // Index rather than by name.
            if (string.IsNullOrEmpty(columnSettings[0].Name))
            {
                SetColumnLegacy(columnSettings);
            }
            else
            {
                SetColumn(columnSettings);
            }

            return true;
        }
        catch (Exception e)
        {
            WeakReferenceMessenger.Default.Send(new ExceptionMessage(e, "컬럼 로드"));
            ViewSettingHelper.DeleteSetting(type.ToString());
            Save();
            return false;
        }
        finally
        {
            _isBusy = false;
        }
    }

    private void SetColumnLegacy(List<DataGridColumnSetting> columnSettings)
    {
        // Assigning in ascending DisplayIndex order keeps earlier placements: each later move only
        // shifts columns at higher positions, so every column ends in its stored slot.
        foreach (var setting in columnSettings.OrderBy(s => s.DisplayIndex))
        {
            var gridColumn = AssociatedObject.Columns[setting.Index];
            gridColumn.DisplayIndex = setting.DisplayIndex;
            gridColumn.Width = setting.Width;
            gridColumn.Visibility = setting.IsVisible && setting.IsEnabled
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Dropping obsolete entries compacts the display indices before new columns are slotted in,
    /// and only then is the result applied.
    /// </summary>
    private void SetColumn(List<DataGridColumnSetting> columnSettings)
    {
        RemoveObsoleteColumnSettings(columnSettings);
        AddMissingColumnSettings(columnSettings);
        ApplyColumnSettings(columnSettings);
    }

    private void RemoveObsoleteColumnSettings(List<DataGridColumnSetting> columnSettings)
    {
        var obsoleteColumns = new List<DataGridColumnSetting>();

        foreach (var setting in columnSettings)
        {
            var gridColumn =
                AssociatedObject.Columns.FirstOrDefault(c => DataGridColumnHelper.GetName(c) == setting.Name);
            if (gridColumn == null)
            {
                obsoleteColumns.Add(setting);
                // Every entry at or after the missing one, itself included, drops by one. Example:
                // A0 B1 C2 with B gone becomes A0 B0 C1, and removing B after the loop leaves A0
                // C1.
                columnSettings
                    .Where(c => c.DisplayIndex >= setting.DisplayIndex)
                    .ForEach(s => s.DisplayIndex -= 1);
            }
        }

        // Removal waits until after the loop because the list cannot change while foreach walks
        // it.
        obsoleteColumns.ForEach(s => columnSettings.Remove(s));
    }

    private void AddMissingColumnSettings(List<DataGridColumnSetting> columnSettings)
    {
        for (var i = 0; i < AssociatedObject.Columns.Count; ++i)
        {
            var column = AssociatedObject.Columns[i];
            var colName = DataGridColumnHelper.GetName(column);

            // 새로운 컬럼을 추가
            var columnSetting = columnSettings.FirstOrDefault(sc => sc.Name == colName);
            if (columnSetting == null)
            {
                // A new column goes just after its left neighbour in Columns: with A0 C1 saved and
                // grid columns A, B, C, B gets 1 and C shifts to 2. The first column gets 0; if
                // the neighbour is new too, the column's own DisplayIndex is used.
                var desiredIndex = 0;
                if (i > 0)
                {
                    var prevGridColumn = AssociatedObject.Columns[i - 1];
                    var prevColumnSetting =
                        columnSettings.FirstOrDefault(sc => sc.Name == DataGridColumnHelper.GetName(prevGridColumn));
                    desiredIndex = prevColumnSetting != null
                        ? prevColumnSetting.DisplayIndex + 1
                        : column.DisplayIndex;
                }

                // Shifting before the add keeps the new entry from shifting itself.
                columnSettings.Where(c => c.DisplayIndex >= desiredIndex).ForEach(s => s.DisplayIndex += 1);
                columnSettings.Add(new DataGridColumnSetting
                {
                    Name = colName,
                    DisplayIndex = desiredIndex,
                    Width = column.ActualWidth,
                    IsVisible = column.Visibility == Visibility.Visible,
                    IsEnabled = (column as CustomDataGridTextColumn)?.IsEnabled ?? true,
                });
            }
        }
    }

    private void ApplyColumnSettings(List<DataGridColumnSetting> columnSettings)
    {
        // Ascending order for the same reason as in SetColumnLegacy; a column shows only when its
        // entry is both visible and enabled.
        foreach (var setting in columnSettings.OrderBy(s => s.DisplayIndex))
        {
            var gridColumn =
                AssociatedObject.Columns.FirstOrDefault(c => DataGridColumnHelper.GetName(c) == setting.Name);
            if (gridColumn != null)
            {
                gridColumn.DisplayIndex = setting.DisplayIndex;
                gridColumn.Width = setting.Width;
                gridColumn.Visibility = setting.IsVisible && setting.IsEnabled
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }
    }
    #endregion

    #region Event handling

    private DependencyPropertyDescriptor _columnWidthPropertyDescriptor;
    /// <summary>
    /// Kept so exactly this delegate can be removed from each column later.
    /// </summary>
    private EventHandler _columnPropertyChangedHandler;
    /// <summary>
    /// Set by any column width change, including ones Load makes, and cleared on the next
    /// left-button release, which saves.
    /// </summary>
    private bool _columnPropertyChanged;

    private void CleanUp()
    {
        AssociatedObject.PreviewMouseLeftButtonUp -= AssociatedObject_PreviewMouseLeftButtonUp;
        AssociatedObject.ColumnDisplayIndexChanged -= AssociatedObject_ColumnDisplayIndexChanged;
        AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
        AssociatedObject.Loaded -= AssociatedObject_Loaded;
        StopWidthTracking();

        WeakReferenceMessenger.Default.Unregister<DataListTypeMessage, string>(this, "DataGridColumnSettingViewModel");
    }

    private void StopWidthTracking()
    {
        foreach (var c in AssociatedObject.Columns)
        {
            _columnWidthPropertyDescriptor.RemoveValueChanged(c, _columnPropertyChangedHandler);
        }
    }

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
        // A width drag raises many changes; the handler only sets a flag, so saving waits for the
        // mouse release.
        _columnWidthPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));
        _columnPropertyChangedHandler = (s, args) =>
        {
            _columnPropertyChanged = true;
        };
        foreach (var c in AssociatedObject.Columns)
        {
            _columnWidthPropertyDescriptor.AddValueChanged(c, _columnPropertyChangedHandler);
        }

        // On true the reconciled list is written back, so removed and added columns and their new
        // indices are stored; the false paths have already saved inside Load.
        var changed = Load(DataListType);
        if (changed)
        {
            Save();
        }
    }

    private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
    {
        Save();

        // Only this load's width tracking is undone; the grid's handlers and the reload message
        // stay, so a grid that is loaded again (a tab switched back, a cached page) is tracked
        // again, once. Detaching removes the rest (CleanUp).
        StopWidthTracking();
    }

    private void AssociatedObject_ColumnDisplayIndexChanged(object sender, DataGridColumnEventArgs e)
    {
        if (_isBusy)
        {
            return;
        }

        // Any other reorder, such as dragging a header, is saved at once.
        Save();
    }

    private void AssociatedObject_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Clearing the flag first makes one release save once, however many width changes came
        // before it.
        if (_columnPropertyChanged)
        {
            _columnPropertyChanged = false;
            Save();
        }
    }
    #endregion
}
