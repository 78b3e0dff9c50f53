/*
 * Tabular data as header strings and rows of string cells; both lists start empty rather than
 * null.
 */
using System.Collections.Generic;

namespace ObleMex.Core.Presentation.Model
{
    public class ExcelData
    {
        public List<string> ColumnHeaders { get; set; } = new List<string>();
        public List<List<string>> Rows { get; set; } = new List<List<string>>();
    }
}
