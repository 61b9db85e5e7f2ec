/*
 * Queries piece inspection records and writes them to an Excel sheet. WB18GIData.BuildData reads
 * filter values from a DataRow and runs an Oracle query joining WBFKOPF, WBBST and HRSTAMM. It
 * then re-decodes each HRNNAME, fills REMARK and returns the rows as table PIECE_INSPECTION.
 * WB18GIReport exports that table's listed columns into a new sheet. Before REPORT2EXCEL is
 * called, the caller must set the report's dsSource to a set holding PIECE_INSPECTION and must
 * supply exAgent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Data;
using ReflectionStudio.Core.DataProvider;

namespace WPFExcelReport
{
    public class WB18GIData : BaseFunction
    {

        public WB18GIData()
        {
        }
        public WB18GIData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)
        {
        }

        /// <summary>
        /// Only LOT and ARTICLE are trimmed here; TYPE and the two dates are bound exactly as
        /// given. Any exception is logged, and an empty DataSet is returned instead of being
        /// rethrown.
        /// </summary>
        public DataSet BuildData(DataRow dwThis)
        {
            DataSet dsDestination = new DataSet();
            DataSet dsSource = new DataSet();

            string LOT = dwThis["LOT"].ToString().Trim();
            string ARTICLE = dwThis["ARTICLE"].ToString().Trim();

            try
            {
                orlReadCommand = OracleDB.CreateCommand();

                // YARDQTY divides WBBSSTKLG by 1000 and then by 0.9144 (metres per yard) before
                // rounding, so 91440 becomes 100. Oracle treats an empty string as NULL, so an
                // empty date drops that bound. An empty LOT or ARTICLE becomes the pattern '%',
                // which matches every row.
                orlReadCommand.CommandText = "SELECT C.WBBDPART,B.WBFKRWKRS ||B.WBFKRWLFD||B.WBFKRWPOS AS CARDNO,"
                                            + "       C.WBBSTKNR,B.WBFKVERSION,B.WBFKNEUDAT,D.HRNNAME,B.WBFKSART,C.WBBZENSUR||C.WBBZENSURKZ AS GRADE,"
                                            + "       TRIM(C.WBBART)||'-'||TRIM(C.WBBFARBE)||'-'||C.WBBVAR AS ARTICLE,"
                                            + "       ROUND(C.WBBSSTKLG / 1000 / 0.9144) AS YARDQTY,'' AS REMARK "
                                            + "FROM WBFKOPF B,WBBST C,HRSTAMM D "
                                            + "WHERE B.WBFKMANDANT = C.WBBMANDANT AND B.WBFKRWKRS = C.WBBRWKRS " 
                                            + "  AND B.WBFKRWLFD = C.WBBRWLFD AND B.WBFKRWPOS = C.WBBPOS "
                                            + "  AND B.WBFKMANDANT = D.HRMANDANT AND B.WBFKWARSCH = D.HRBENID "
                                            + "  AND B.WBFKAUFLFD = 0 "
                                            + "  AND (B.WBFKNEUDAT >= :FROMINSPECTIONDATE OR :FROMINSPECTIONDATE IS NULL) "
                                            + "  AND (B.WBFKNEUDAT <= :ENDINSPECTIONDATE OR :ENDINSPECTIONDATE IS NULL) "
                                            + "  AND C.WBBDPART  LIKE :LOT || '%' AND C.WBBWAKZ = :TYPE "
                                            + "  AND TRIM(C.WBBART)||'-'||TRIM(C.WBBFARBE)||'-'||C.WBBVAR LIKE :ARTICLE || '%' ";

                // The parameters are bound by name, and each date appears twice in the SQL.
                orlReadCommand.Parameters.Add("FROMINSPECTIONDATE", OracleType.NVarChar).Value = dwThis["FROMINSPECTIONDATE"];
                orlReadCommand.Parameters.Add("ENDINSPECTIONDATE", OracleType.NVarChar).Value = dwThis["ENDINSPECTIONDATE"];
                orlReadCommand.Parameters.Add("LOT", OracleType.NVarChar).Value = LOT;
                orlReadCommand.Parameters.Add("TYPE", OracleType.NVarChar).Value = dwThis["TYPE"];
                orlReadCommand.Parameters.Add("ARTICLE", OracleType.NVarChar).Value = ARTICLE;


                dsSource = this.Connect2Proxy(orlReadCommand);

                if (dsSource.Tables.Count > 0)
                {
                    // The rename lets the report, and the caller's merged set, find the table as
                    // PIECE_INSPECTION.
                    dsSource.Tables[0].TableName = "PIECE_INSPECTION";

                    string col = "";

                    byte[] bytes;
                    string strComments;

                    foreach (DataRow dr in dsSource.Tables["PIECE_INSPECTION"].Rows)
                    {
                        col = "HRNNAME";
                        // The name is turned back into its Latin-1 bytes and re-read as GB2312, so
                        // that Chinese text returned byte-for-byte as Latin-1 characters displays
                        // correctly.
                        bytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dr[col].ToString().Trim());
                        dr[col] = System.Text.Encoding.GetEncoding("gb2312").GetString(bytes);

                        // The key is the concatenated card number followed by the version.
                        string cardno = dr["CARDNO"].ToString() + dr["WBFKVERSION"].ToString();
                        strComments = this.GetCommentsFromTXTIND("WBF", cardno);
                        dr["REMARK"] = strComments.Trim();
                    }
                }
                dsDestination.Merge(dsSource); // THIS WILL CONVERT Collection TO RECORD

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }

            return dsDestination;
        }

    }

    /// <summary>
    /// Holds the export layout. The caller assigns exAgent and dsSource before REPORT2EXCEL.
    /// </summary>
    public class WB18GIReport : BaseReport
    {
        /// <summary>
        /// The value given here is replaced when the dictionary constructor runs.
        /// </summary>
        String strCompany = "ZENVAREL";
        string strExcelFile = "";

        public WB18GIReport()
        {
            AssignColumns();
        }

        /// <summary>
        /// The dictionary must hold non-null "Company" and "ExcelFile" entries. A missing key
        /// throws KeyNotFoundException, and a null value throws NullReferenceException.
        /// </summary>
        public WB18GIReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();

            AssignColumns();
        }

        /// <summary>
        /// List order sets the exported column order, and each name must match a PIECE_INSPECTION
        /// column. CARDNO is not in the list, so it is not exported.
        /// </summary>
        private void AssignColumns()
        {
            columns.Clear();

            columns.Add("WBBDPART");
            columns.Add("WBBSTKNR");
            columns.Add("WBFKVERSION");
            columns.Add("ARTICLE");
            columns.Add("WBFKNEUDAT");
            columns.Add("HRNNAME");
            columns.Add("WBFKSART");
            columns.Add("GRADE");
            columns.Add("YARDQTY");
            columns.Add("REMARK");
        }

        public void REPORT2EXCEL(string fileType)
        {
            String ReportFile = "";
            String Tabs = "";
            String SheetName = "Warehouse_Piece_Inspection";
            // This replaces any ExcelFile value set by the constructor, so the workbook opened
            // always comes from this fixed template path.
            strExcelFile = "ZENVAREL\\ZENVARELSummaryReport.xls";
            String NewExcelFile = "C:\\intex.w\\Report\\" + strExcelFile;
            exAgent.Open(NewExcelFile);
            exAgent.Company = "";
            exAgent.strExcelFile = strExcelFile;

            String ReportDate = System.DateTime.Now.ToString("yyyyMMdd");
            ReportFile = "Warehouse\\布卷检验报告"+ ReportDate +".xls";
            // The tab name is the current short time with colons removed; for example, 14:05 gives
            // 1405. The exact text depends on the culture's time format.
            Tabs = System.DateTime.Now.ToShortTimeString().Replace(":","");

            exAgent.CreateNewSheet(ReportFile, SheetName, Tabs, "", "");

            // Reading Tables["PIECE_INSPECTION"] throws if dsSource lacks that table.
            FillInData(columns, dsSource.Tables["PIECE_INSPECTION"], 2, 1);

            if (exAgent != null)
            {
                exAgent.Save("");
                exAgent.Close();
            } 
        }
    }
}
