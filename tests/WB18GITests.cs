/*
 * Checks the WB18GI query and report against a live database. xUnit makes a new instance for each
 * test, so the constructor clears four tables and lays down the same name, remark lines and four
 * pieces every time. Query fills a filter row and calls BuildData on a data object whose fields it
 * sets by hand. Report hands a ready DataSet to WB18GIReport, using the agent of a WB18GIData
 * built from App's dictionary. Query results are compared as sorted part numbers, and the report
 * test reads the written workbook back with NPOI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using MySqlConnector;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Data;
using WPFExcelReport;
using Xunit;

// Runs against the database that stubs/intexdb starts; each test lays down its own rows.
public class WB18GITests
{
    const string ConnectionString = "Server=localhost;Database=intex;User ID=intex;Password=intex";

    // "布卷" as GB2312 bytes read as Latin-1, as HRSTAMM holds names.
    const string Gb2312Name = "\u00B2\u00BC\u00BE\u00ED";

    public WB18GITests()
    {
        // The two lines under the first key are inserted with TXTILFD 2 before 1. So the expected
        // remark "edge stain" holds only if the lines are joined in TXTILFD order, not in
        // insertion order.
        Execute("DELETE FROM WBFKOPF; DELETE FROM WBBST; DELETE FROM HRSTAMM; DELETE FROM TXTIND;"
            + "INSERT INTO HRSTAMM VALUES ('00', 'W1', @name);"
            + "INSERT INTO TXTIND VALUES ('WBF', '2600000100010', 2, ' stain'), ('WBF', '2600000100010', 1, 'edge'), ('WBF', '2600000200010', 1, 'x');",
            new MySqlParameter("@name", Gb2312Name));
        Piece("0001", "L100", "ART1", "RED", "F", "20260105", 0);
        Piece("0002", "L200", "ART2", "BLU", "F", "20260210", 0);
        Piece("0003", "L100", "ART1", "RED", "R", "20260115", 0);
        // Differs from piece 0001 only in its part number and in the auflfd value, 1 rather than
        // 0, and no test expects P0004 back.
        Piece("0004", "L100", "ART1", "RED", "F", "20260105", 1);
    }

    /// <summary>
    /// The header row and the stock row share their first four key values. The part number is "P"
    /// plus pos, and the quantity 45720 is expected back as YARDQTY 50.
    /// </summary>
    static void Piece(string pos, string lot, string art, string colour, string type, string date, int auflfd)
    {
        Execute("INSERT INTO WBFKOPF VALUES ('00', '26', '000001', @pos, '0', @auflfd, @date, 'S1', 'W1');"
            + "INSERT INTO WBBST VALUES ('00', '26', '000001', @pos, @lot, CONCAT('P', @pos), 'A', '1', @art, @colour, '01', 45720, @type);",
            new MySqlParameter("@pos", pos), new MySqlParameter("@lot", lot), new MySqlParameter("@art", art),
            new MySqlParameter("@colour", colour), new MySqlParameter("@type", type), new MySqlParameter("@date", date),
            new MySqlParameter("@auflfd", auflfd));
    }

    /// <summary>
    /// Opens a fresh connection per call and runs every statement in the text in one
    /// ExecuteNonQuery, with the parameters shared by all of them.
    /// </summary>
    static void Execute(string sql, params MySqlParameter[] parameters)
    {
        using (MySqlConnection connection = new MySqlConnection(ConnectionString))
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(sql, connection);
            command.Parameters.AddRange(parameters);
            command.ExecuteNonQuery();
        }
    }

    // The filter row as InitDataBinding builds it and btnQuery_Click fills it.
    static DataSet Query(string from, string end, string lot, string article, string type, string connectionString = ConnectionString)
    {
        DataTable tbUI = new DataTable("TableUI");
        foreach (string name in new[] { "FROMINSPECTIONDATE", "ENDINSPECTIONDATE", "LOT", "ARTICLE", "TYPE" })
        {
            tbUI.Columns.Add(name, typeof(string));
        }
        DataRow dwUI = tbUI.NewRow();
        dwUI["FROMINSPECTIONDATE"] = from;
        dwUI["ENDINSPECTIONDATE"] = end;
        dwUI["LOT"] = lot;
        dwUI["ARTICLE"] = article;
        dwUI["TYPE"] = type;

        WB18GIData data = new WB18GIData();
        data.OracleDB = new OracleConnection(connectionString);
        data.proxy = new IntexReptServBLClient();
        return data.BuildData(dwUI);
    }

    static string[] Parts(DataSet result)
    {
        // Sorting makes the comparison independent of the order the query returns its rows in.
        return result.Tables["PIECE_INSPECTION"].Rows.Cast<DataRow>().Select(r => r["WBBSTKNR"].ToString()).OrderBy(p => p).ToArray();
    }

    [Fact]
    public void QueryReturnsThePiecesOfTheTypeWithTheirNamesAndRemarks()
    {
        // Empty dates, lot and article set no filter, so every type-F piece is expected except
        // P0004.
        DataSet result = Query("", "", "", "", "F");

        Assert.Equal(new[] { "P0001", "P0002" }, Parts(result));
        DataRow piece = result.Tables["PIECE_INSPECTION"].Select("WBBSTKNR = 'P0001'")[0];
        Assert.Equal("260000010001", piece["CARDNO"]);
        Assert.Equal("ART1-RED-01", piece["ARTICLE"]);
        Assert.Equal("A1", piece["GRADE"]);
        // Converting first lets the check hold whatever numeric type the column comes back as.
        Assert.Equal(50m, Convert.ToDecimal(piece["YARDQTY"]));
        // HRSTAMM holds the Latin-1 form, so the query is expected to give the name back decoded.
        Assert.Equal("布卷", piece["HRNNAME"]);
        Assert.Equal("edge stain", piece["REMARK"]);
    }

    /// <summary>
    /// Rows, traced: from 20260201 keeps only P0002 (20260210), and end 20260131 keeps P0001
    /// (20260105). Lot "L1" picks L100 but not L200. "ART2-B" matches the joined article of ART2
    /// BLU, and type R picks only P0003.
    /// </summary>
    [Theory]
    [InlineData("20260201", "", "", "", "F", "P0002")]
    [InlineData("", "20260131", "", "", "F", "P0001")]
    [InlineData("", "", "L1", "", "F", "P0001")]
    [InlineData("", "", "", "ART2-B", "F", "P0002")]
    [InlineData("", "", "", "", "R", "P0003")]
    public void QueryFiltersByDatesLotArticleAndType(string from, string end, string lot, string article, string type, string part)
    {
        Assert.Equal(new[] { part }, Parts(Query(from, end, lot, article, type)));
    }

    [Fact]
    public void QueryOnARefusedConnectionGivesAnEmptyDataSet()
    {
        // Port 1 refuses the connection, and the test expects BuildData to return an empty DataSet
        // rather than throw.
        Assert.Empty(Query("", "", "", "", "F", "Server=127.0.0.1;Port=1;User ID=intex;Password=intex").Tables);
    }

    // The report as btnReport_Click joins it, with the dictionary that App builds.
    static void Report(DataSet setUI)
    {
        Dictionary<string, object> dicParamater = new Dictionary<string, object>
        {
            { "OracleDB", new OracleConnection(ConnectionString) }, { "dsParamaters", new DataSet() },
            { "proxy", new IntexReptServBLClient() }, { "Company", "ZENVAREL" }, { "ExcelFile", "" }
        };
        WB18GIReport rpt = new WB18GIReport(dicParamater);
        // The report's agent comes from the data class's dictionary constructor.
        rpt.exAgent = new WB18GIData(dicParamater).exAgent;
        rpt.dsSource = setUI;
        rpt.REPORT2EXCEL("EXCEL");
    }

    [Fact]
    public void ReportWritesTheQueriedPiecesIntoADatedWorkbook()
    {
        DataSet setUI = new DataSet();
        setUI.Merge(Query("", "", "L100", "", "F"));
        Report(setUI);

        // Path.Combine gives the path that the report's '\' path becomes once ExcelAgent turns it
        // into local separators. The date part is today's.
        string file = Path.Combine("C:", "intex.w", "Report", "Warehouse", "布卷检验报告" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
        using (FileStream stream = File.OpenRead(file))
        {
            // The second sheet is where the cloned report sheet is expected. Row 0 keeps the
            // template's heading and row 1 is the first data row.
            ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(1);
            Assert.Equal("WBBDPART", sheet.GetRow(0).GetCell(0).StringCellValue);
            IRow row = sheet.GetRow(1);
            // Numeric cells read back as "0" and "50" because SetCellValue keeps numbers as
            // numbers.
            Assert.Equal(new[] { "L100", "P0001", "0", "ART1-RED-01", "20260105", "布卷", "S1", "A1", "50", "edge stain" },
                row.Cells.Select(c => c.ToString()).ToArray());
            // L100 with type F leaves only P0001, since P0003 is type R and P0004 is excluded.
            Assert.Null(sheet.GetRow(2));
        }
    }

    [Fact]
    public void ReportFailsWhenAColumnIsMissing()
    {
        DataSet setUI = new DataSet();
        setUI.Merge(Query("", "", "L100", "", "F"));
        // With REMARK gone, FillInData's dr[name] throws ArgumentException for the missing column.
        setUI.Tables["PIECE_INSPECTION"].Columns.Remove("REMARK");
        Assert.Throws<ArgumentException>(() => Report(setUI));
    }
}
