using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Writes a report into a copy of a sheet of an .xls template. Paths use '\' as on Windows.
    /// </summary>
    public class ExcelAgent
    {
        public string Company;
        public string strExcelFile;

        private string templateFile;
        private string reportFile;
        private HSSFWorkbook workbook;
        private ISheet sheet;

        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public void Open(string file)
        {
            templateFile = LocalPath(file);
            using (FileStream stream = File.OpenRead(templateFile))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// Copies sheetName into a new sheet named tab, which the following cells go to; the report
        /// is saved as file in the report folder: the opened template's path less strExcelFile.
        /// </summary>
        public void CreateNewSheet(string file, string sheetName, string tab, params string[] unused)
        {
            string folder = templateFile.Substring(0, templateFile.Length - LocalPath(strExcelFile).Length);
            reportFile = folder + LocalPath(file);
            sheet = workbook.CloneSheet(workbook.GetSheetIndex(sheetName));
            workbook.SetSheetName(workbook.GetSheetIndex(sheet), tab);
        }

        /// <summary>
        /// Sets the cell at row and col, counted from 1 as Excel does; numbers stay numbers.
        /// </summary>
        public void SetCellValue(int row, int col, object value)
        {
            ICell cell = (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).CreateCell(col - 1);
            if (value is decimal || value is double || value is int || value is long)
            {
                cell.SetCellValue(System.Convert.ToDouble(value));
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }

        public void Save(string file)
        {
            string path = file == "" ? reportFile : LocalPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
        }

        public void Close()
        {
            workbook.Close();
            workbook = null;
        }
    }
}
