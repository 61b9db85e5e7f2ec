/*
 * Provides the piece-inspection query screen. SetUp takes the Oracle connection and proxy from the
 * host's parameter dictionary, builds the data and report helpers, and prepares a one-row filter
 * table. The date pickers store their chosen dates in fields. The query button copies the
 * checkbox, dates, lot and article into that row, runs BuildData, and rebinds MasterData to setUI.
 * The report button hands setUI to the report for Excel export. SetUp must run before any handler,
 * and a query must run before a report.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Data.OracleClient;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Database;
using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Data;
using ReflectionStudio.Core.DataProvider;

namespace WPFExcelReport
{
    /// <summary>
    /// Interaction logic for WB18GI.xaml
    /// </summary>
    public partial class WB18GI : DocumentBase
    {
        #region GLOBAL VARIABLE DELARATION
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        private INTEXDataSet iNTEXDataSet;
        public IntexReptServBLClient proxy;
        public DataSet setUI = new DataSet();

        Dictionary<string, object> dicParamater;

        public DataSet dsResult;

        private WB18GIData m_Data;
        /// <summary>
        /// This object is created fresh on each report click so that it supplies the report's
        /// exAgent.
        /// </summary>
        private WB18GIData m_DataX;
        private WB18GIReport m_rpt;

        public DataSet dsParamaters;   //intex.w 工具条传递过来的全局变量集合
        /// <summary>
        /// dwUI is created by tbUI.NewRow but never added to tbUI. The same detached row is
        /// overwritten on every query.
        /// </summary>
        private DataRow dwUI;
        private DataTable tbUI;
        #endregion

        #region SelfDefinedVarible

        private string lot;

        /// <summary>
        /// An empty string means no bound, because the query's IS NULL branch then applies.
        /// </summary>
        private string frominspectiondate = "";
        private string endinspectiondate = "";
        
        #endregion

        #region DEFAULT CONSTRUCTOR
        public WB18GI()
        {
            InitializeComponent();
            this.Name = "布卷检验报告";
        }
        #endregion

        #region SET UP
        /// <summary>
        /// The dictionary must hold "OracleDB", "dsParamaters" and "proxy" of the cast types, plus
        /// the keys that WB18GIReport reads. Otherwise a cast or key lookup throws.
        /// </summary>
        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            base.SetUp(dicParamater);

            InitializeComponent();

            this.dicParamater = dicParamater;

            OracleDB = (OracleConnection)dicParamater["OracleDB"];
            dsParamaters = (DataSet)dicParamater["dsParamaters"];

            proxy = (IntexReptServBLClient)dicParamater["proxy"];

            orlReadCommand = OracleDB.CreateCommand();
            orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

            m_Data = new WB18GIData();
            m_Data.OracleDB = OracleDB;
            m_Data.proxy = this.proxy;

            m_rpt = new WB18GIReport(dicParamater);

           
            using (new LongOperation(this, "读取符合条件的记录"))
            {
                this.InitDataBinding();
            }
        }
        #endregion

        private void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// The columns of tbUI match the names BuildData reads from its row. If FindResource
        /// throws, the error is logged and dwUI stays null, so every later query fails and is
        /// logged in turn.
        /// </summary>
        private void InitDataBinding()
        {
            try
            {
                iNTEXDataSet = this.FindResource("iNTEXDataSet") as INTEXDataSet;

                setUI = this.TryFindResource("setUI") as DataSet;
                if (setUI == null)
                {
                    setUI = new DataSet();
                }
                tbUI = new DataTable("TableUI");

                tbUI.Columns.Add("FROMINSPECTIONDATE", typeof(string));
                tbUI.Columns.Add("ENDINSPECTIONDATE", typeof(string));
                tbUI.Columns.Add("LOT", typeof(string));
                tbUI.Columns.Add("ARTICLE", typeof(string));
                tbUI.Columns.Add("TYPE", typeof(string));
                dwUI = tbUI.NewRow();

                // Clearing the tables leaves the bound grid empty until the first query.
                setUI.Tables.Clear();
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
            }
        }
        private void FROM_INSPECTION_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The field is reset first so that a throwing GetDate leaves no stale date behind.
                frominspectiondate = "";
                frominspectiondate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
            }
        }
        private void END_INSPECTION_DATE_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                endinspectiondate = "";
                endinspectiondate = m_Data.GetDate(sender);
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
            }
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new LongOperation(this, "读取符合条件的记录"))
                {
                    // A checked box selects type R, and an unchecked box selects F. The value is
                    // matched against WBBWAKZ.
                    if (checkBox1.IsChecked.Value)
                    {
                        dwUI["TYPE"] = "R";
                    }
                    else
                    {
                        dwUI["TYPE"] = "F";
                    }
                    dwUI["FROMINSPECTIONDATE"] = frominspectiondate;
                    dwUI["ENDINSPECTIONDATE"] = endinspectiondate;

                    dwUI["LOT"] = LOT.Text.Trim();
                    dwUI["ARTICLE"] = ARTICLE.Text.Trim();

                    DataSet dsTemp = m_Data.BuildData(dwUI);

                    // Clear removes the rows but keeps the tables, and Merge then adds the new
                    // rows. The first query creates PIECE_INSPECTION. A failed BuildData returns
                    // an empty set, so the grid ends up empty.
                    setUI.Clear();
                    setUI.Merge(dsTemp);

                    this.MasterData.DataContext = setUI;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Exports whatever the last query left in setUI; before any query the PIECE_INSPECTION
        /// table does not exist in it, so the report fails and, like a failed query, is logged.
        /// </summary>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dictionary constructor configures the base object that supplies exAgent.
                m_DataX = new WB18GIData(dicParamater);
                m_DataX.OracleDB = OracleDB;
                m_DataX.proxy = proxy;

                m_rpt.exAgent = m_DataX.exAgent;

                // The report reads setUI by reference, so it exports exactly the rows currently
                // bound to the grid.
                m_rpt.dsSource = setUI;
                m_rpt.REPORT2EXCEL("EXCEL");
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
