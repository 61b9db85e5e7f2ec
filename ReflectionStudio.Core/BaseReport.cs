using System.Collections;
using System.Collections.Generic;
using System.Data;
using ReflectionStudio.Core.Helpers;

namespace ReflectionStudio.Core.DataProvider
{
    /// <summary>
    /// The base of a report class: the data to write, its columns and the Excel agent it writes with.
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// Writes each row of the table from row, col on (counted from 1), one cell per named column
        /// in the order given; a name that is not a column of the table throws.
        /// </summary>
        public void FillInData(ArrayList columns, DataTable table, int row, int col)
        {
            foreach (DataRow dr in table.Rows)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    exAgent.SetCellValue(row, col + i, dr[(string)columns[i]]);
                }
                row++;
            }
        }
    }
}
