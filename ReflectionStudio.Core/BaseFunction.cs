using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Text;
using System.Windows.Controls;
using ReflectionStudio.Core.Data;
using ReflectionStudio.Core.Helpers;

namespace ReflectionStudio.Core.DataProvider
{
    /// <summary>
    /// The base of a report's data class: runs its commands and the lookups they share.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;

        static BaseFunction()
        {
            // gb2312, which the data classes re-read names in, is known only once this has run.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public BaseFunction()
        {
        }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        public DataSet Connect2Proxy(OracleCommand command)
        {
            DataSet dataSet = new DataSet();
            new OracleDataAdapter(command).Fill(dataSet);
            return dataSet;
        }

        /// <summary>
        /// The lines of text that TXTIND holds under the text type and key, joined in line order.
        /// </summary>
        public string GetCommentsFromTXTIND(string textType, string key)
        {
            OracleCommand command = OracleDB.CreateCommand();
            command.CommandText = "SELECT TXTITEXT FROM TXTIND WHERE TXTIART = :TXTIART AND TXTIKEY = :TXTIKEY ORDER BY TXTILFD";
            command.Parameters.Add("TXTIART", OracleType.NVarChar).Value = textType;
            command.Parameters.Add("TXTIKEY", OracleType.NVarChar).Value = key;

            StringBuilder comments = new StringBuilder();
            foreach (DataRow row in Connect2Proxy(command).Tables[0].Rows)
            {
                comments.Append(row["TXTITEXT"]);
            }
            return comments.ToString();
        }

        /// <summary>
        /// The date chosen in the sender DatePicker as yyyyMMdd, "" when none is chosen.
        /// </summary>
        public string GetDate(object sender)
        {
            DateTime? date = ((DatePicker)sender).SelectedDate;
            return date.HasValue ? date.Value.ToString("yyyyMMdd") : "";
        }
    }
}
