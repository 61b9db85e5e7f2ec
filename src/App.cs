using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Windows;
using ReflectionStudio.Core.Data;

namespace WPFExcelReport
{
    /// <summary>
    /// The start: does the intex.w toolbar's part, then shows the document in a window.
    /// args[0] is the connection string of the intex database.
    /// </summary>
    public static class App
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection(args[0]);
            dicParamater["dsParamaters"] = new DataSet();
            dicParamater["proxy"] = new IntexReptServBLClient();
            dicParamater["Company"] = "ZENVAREL";
            dicParamater["ExcelFile"] = "";

            WB18GI document = new WB18GI();
            document.SetUp(dicParamater);
            new Application().Run(new Window { Content = document, Title = document.Name });
        }
    }
}
