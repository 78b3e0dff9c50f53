using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.Service
{
    /// <summary>
    /// Saves the rows of a data grid as a CSV file that Excel opens, to a file the user picks. Only
    /// the visible columns are written, in their display order, with the text they copy to the
    /// clipboard.
    /// </summary>
    public static class ExcelExporter
    {
        /// <summary>
        /// Cancelling the file dialog writes nothing; a failed write is shown as an error.
        /// </summary>
        public static async Task Export(DataGrid dataGrid, IAlertService alertService, string defaultFileName)
        {
            if (dataGrid == null)
                return;

            var dialog = new SaveFileDialog
            {
                FileName = $"{defaultFileName}_{DateTime.Now:yyyyMMddHHmmss}",
                DefaultExt = ".csv",
                Filter = "CSV (*.csv)|*.csv",
                AddExtension = true,
                OverwritePrompt = true
            };

            if (dialog.ShowDialog() != true)
                return;

            // The cells are read here on the UI thread; only the file is written in the background.
            var data = GetExcelData(dataGrid);

            try
            {
                await Task.Run(() => Write(data, dialog.FileName));
            }
            catch (Exception e)
            {
                alertService.ShowError(e);
            }
        }

        private static ExcelData GetExcelData(DataGrid dataGrid)
        {
            var columns = dataGrid.Columns
                .Where(c => c.Visibility == System.Windows.Visibility.Visible)
                .OrderBy(c => c.DisplayIndex)
                .ToList();

            var data = new ExcelData();
            data.ColumnHeaders.AddRange(columns.Select(c => GetHeaderText(c.Header)));

            foreach (var item in dataGrid.Items)
            {
                // The placeholder row of an editable grid is not data.
                if (item == CollectionView.NewItemPlaceholder)
                    continue;

                // The clipboard content binding works for rows that are not realized as well.
                data.Rows.Add(columns.Select(c => Convert.ToString(c.OnCopyingCellClipboardContent(item))).ToList());
            }

            return data;
        }

        private static string GetHeaderText(object header)
        {
            switch (header)
            {
                case string text:
                    return text;
                case TextBlock textBlock:
                    return textBlock.Text;
                case ContentControl contentControl:
                    return GetHeaderText(contentControl.Content);
                default:
                    return Convert.ToString(header);
            }
        }

        private static void Write(ExcelData data, string fileName)
        {
            // UTF-8 with a byte order mark, so Excel reads Korean text correctly.
            using (var writer = new StreamWriter(fileName, false, new UTF8Encoding(true)))
            {
                writer.WriteLine(ToCsvLine(data.ColumnHeaders));
                foreach (var row in data.Rows)
                {
                    writer.WriteLine(ToCsvLine(row));
                }
            }
        }

        private static string ToCsvLine(IEnumerable<string> values)
        {
            return string.Join(",", values.Select(ToCsvField));
        }

        private static string ToCsvField(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return value;

            return $"\"{value.Replace("\"", "\"\"")}\"";
        }
    }
}
