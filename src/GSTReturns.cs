/*
 * Exports a company's GST return data for a date range, either by posting JSON to the Karvy and
 * GSTSure web services or by writing CSV files and Excel sheets at a place the user picks through
 * Windows dialogs. The data comes from two sources: stored procedures called through
 * GlobalConnection (uspGetGSTSales, uspGetBillDetails and similar), and FoxPro VATHDR/VATDtl
 * tables queried by GetBilDetails and GetBillDetailsTaxWise, with the company's own GSTIN and
 * state read first by GetCompany. A Karvy upload is two calls in a fixed order: UploadDataKarvy
 * posts the data and returns a transaction id, then ValidateDataKarvy fetches the rows rejected
 * under that id. Every GSTSure call first gets a fresh token from GetAuthGSTSure. Nothing is kept
 * between calls; results come back as returned strings or DataSets, plus message boxes shown along
 * the way.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Net;
using GeneralClass;
using SystemClass;
using Newtonsoft.Json;
using System.Data.OleDb;
namespace GSTReturns
{
    /// <summary>
    /// Declares no fields, so an instance carries nothing from one call to the next and methods may
    /// be called in any order. The public methods fall into Karvy uploads built from procedure
    /// data, uploads and file exports built from the FoxPro tables, GSTSure calls, and helpers for
    /// the queries, the HTTP requests and the Excel connection string.
    /// </summary>
    public class GSTReturns
    {
        #region Karvy Upload
        /// <summary>
        /// Reads the period's sales through uspGetGSTSales, posts them as one JSON document to the
        /// Karvy GSTR1 sales invoice endpoint, then asks the service for the records it marked
        /// invalid under the returned transaction id. Returns null when the procedure yields no
        /// rows or no transaction id comes back; otherwise returns the deserialized invalid-record
        /// set, whose first table may be empty. Exceptions from UploadDataKarvy and
        /// ValidateDataKarvy are not caught here and reach the caller.
        /// </summary>
        public DataSet UploadSalesData(string TranAlias, DateTime DateFrom, DateTime DateUpto, Int64 FKLocationID, Int64 FKUserID,
            string EMailID , string Password)
        {
            // Stays null on every path that skips the validation request, so a caller must test
            // for null before reading Tables.
            DataSet err = null;
            DataSet Details = new DataSet();
            // The five parameter names and the five values pair up by position; a new procedure
            // parameter has to be added to both arrays at the same index.
            GlobalConnection.GetDataSet(Details, "uspGetGSTSales", 
                new string []{"TranAlias","DateFrom","DateUpto","FKLocationID","FKUserID"},
                new object []{TranAlias,DateFrom,DateUpto,FKLocationID,FKUserID});
            // Only the first table is checked; if it is missing or has no rows the method returns
            // null without contacting the service.
            if (Details != null && Details.Tables.Count > 0 && Details.Tables[0].Rows.Count > 0)
            {
                // Newtonsoft writes a DataSet as a JSON object keyed by table name, each table as
                // an array of row objects, so this rename makes the body start with
                // "salesinvoicelist" and every row's keys are the procedure's column names. Any
                // further tables the procedure returns are serialized too, under their own names.
                Details.Tables[0].TableName = "salesinvoicelist";
                string data = JsonConvert.SerializeObject(Details);
                string URL = "https://api.karvygst.com/Save/GSTR1SalesInvoice";
                string Method = "POST";
                // When the service answers with status code 0 or without a transid,
                // UploadDataKarvy shows the service's error in a dialog itself and still returns
                // whatever transid it got.
                string transid = UploadDataKarvy(data,URL,Method,EMailID,Password);
                // A null, empty or blank transaction id skips the validation request entirely,
                // leaving err null.
                if (!string.IsNullOrWhiteSpace(transid))
                {
                    // The id is trimmed before going into the query string; the request asks the
                    // sales invoice data endpoint for that transaction's records with type set to
                    // invalid.
                    err = ValidateDataKarvy("https://api.karvygst.com/GetData/SalesInvoice?transid=" + transid.Trim() + "&&=&&type=invalid",
                        "GET", EMailID, Password);
                    if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                    {
                        // Every returned column except InvoiceNo, InvoiceDate and ValidationError,
                        // compared without regard to case, gets the suffix ID, so a column
                        // CustomerGSTIN reaches the caller as CustomerGSTINID. Renaming a column
                        // does not change the Columns collection, so it is allowed inside this
                        // loop.
                        foreach (DataColumn column in err.Tables[0].Columns)
                        {
                            if (!(column.ColumnName.ToUpper() == "INVOICENO" || column.ColumnName.ToUpper() == "INVOICEDATE" || column.ColumnName.ToUpper() == "VALIDATIONERROR"))
                                column.ColumnName = column.ColumnName +"ID";
                        }
                    }
                }
            }
            // Null, or the renamed invalid-record set from the service.
            return err;
        }
        /// <summary>
        /// upload sales credit note data
        /// </summary>
        public DataSet UploadSalesCrData(string TranAlias, DateTime DateFrom, DateTime DateUpto, Int64 FKLocationID, Int64 FKUserID,
            string EMailID, string Password)
        {
            // Same flow as UploadSalesData, but for sales credit notes: procedure
            // uspGetGSTSalesCrNote, table name salescdnlist and the Karvy sales CDN save and fetch
            // endpoints.
            DataSet err = null;
            DataSet Details = new DataSet();
            // Takes the same five filters as the sales query, so invoices and their credit notes
            // are selected for the same alias, period, location and user.
            GlobalConnection.GetDataSet(Details, "uspGetGSTSalesCrNote",
                new string[] { "TranAlias", "DateFrom", "DateUpto", "FKLocationID", "FKUserID" },
                new object[] { TranAlias, DateFrom, DateUpto, FKLocationID, FKUserID });
            if (Details != null && Details.Tables.Count > 0 && Details.Tables[0].Rows.Count > 0)
            {
                // The table name becomes the single top-level key of the posted JSON, the same way
                // salesinvoicelist does for invoices.
                Details.Tables[0].TableName = "salescdnlist";
                string data = JsonConvert.SerializeObject(Details);
                string URL = "https://api.karvygst.com/Save/GSTR1SalesCDN";
                string Method = "POST";
                string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                if (!string.IsNullOrWhiteSpace(transid))
                {

                    // Invalid credit note records are requested from the sales CDN endpoint with
                    // the trimmed transaction id.
                    err = ValidateDataKarvy("https://api.karvygst.com/GetData/SalesCDN?transid=" + transid.Trim() + "&&=&&type=invalid",
                        "GET", EMailID, Password);
                    if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataColumn column in err.Tables[0].Columns)
                        {
                            // For notes the columns kept unrenamed are RevisedDCNoteNo,
                            // RevisedDCNoteDate and ValidationError; the literals are upper-cased
                            // so the comparison ignores case, and every other column gets ID
                            // appended.
                            if (!(column.ColumnName.ToUpper() == "RevisedDCNoteNo".ToUpper() || column.ColumnName.ToUpper() == "RevisedDCNoteDate".ToUpper() || column.ColumnName.ToUpper() == "VALIDATIONERROR"))
                                column.ColumnName = column.ColumnName + "ID";
                        }
                    }
                }
            }
            // Null when nothing was read or no transaction id came back, otherwise the
            // invalid-note set.
            return err;
        }
        /// <summary>
        /// upload purchase data
        /// </summary>
        public DataSet UploadPurchaseData(string TranAlias, DateTime DateFrom, DateTime DateUpto, Int64 FKLocationID, Int64 FKUserID,
            string EMailID, string Password)
        {
            // Purchase counterpart of UploadSalesData: rows from uspGetGSTPurchase go to the Karvy
            // GSTR2 purchase invoice endpoint under the key PurchaseInvoicelist.
            DataSet err = null;
            DataSet Details = new DataSet();
            GlobalConnection.GetDataSet(Details, "uspGetGSTPurchase",
                new string[] { "TranAlias", "DateFrom", "DateUpto", "FKLocationID", "FKUserID" },
                new object[] { TranAlias, DateFrom, DateUpto, FKLocationID, FKUserID });
            if (Details != null && Details.Tables.Count > 0 && Details.Tables[0].Rows.Count > 0)
            {
                // The key written here is PurchaseInvoicelist with its mixed case, since the
                // serializer uses the table name exactly as set.
                Details.Tables[0].TableName = "PurchaseInvoicelist";
                string data = JsonConvert.SerializeObject(Details);
                // The save endpoint for GSTR2 purchase invoices; the transaction id it returns
                // drives the fetch below.
                string URL = " https://api.karvygst.com/Save/GSTR2PurchaseInvoice";
                string Method = "POST";
                string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                if (!string.IsNullOrWhiteSpace(transid))
                {
                    // Invalid purchase records are fetched under the same transaction id.
                    err = ValidateDataKarvy("https://api.karvygst.com/GetData/PurchaseInvoice?transid=" + transid.Trim() + "&&=&&type=invalid",
                        "GET", EMailID, Password);
                    if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataColumn column in err.Tables[0].Columns)
                        {
                            // Same renaming rule as for sales invoices: InvoiceNo, InvoiceDate and
                            // ValidationError keep their names, every other column gets ID
                            // appended.
                            if (!(column.ColumnName.ToUpper() == "INVOICENO" || column.ColumnName.ToUpper() == "INVOICEDATE" || column.ColumnName.ToUpper() == "VALIDATIONERROR"))
                                column.ColumnName = column.ColumnName + "ID";
                        }
                    }
                }
            }
            return err;
        }
        /// <summary>
        /// Upload Purchase Dr Note Data
        /// </summary>
        public DataSet UploadPurDrData(string TranAlias, DateTime DateFrom, DateTime DateUpto, Int64 FKLocationID, Int64 FKUserID,
            string EMailID, string Password)
        {
            // Purchase debit note counterpart: rows from uspGetGSTPurDrNote are posted under
            // PurchaseCDNlist to the Karvy GSTR2 purchase CDN endpoint.
            DataSet err = null;
            DataSet Details = new DataSet();
            GlobalConnection.GetDataSet(Details, "uspGetGSTPurDrNote",
                new string[] { "TranAlias", "DateFrom", "DateUpto", "FKLocationID", "FKUserID" },
                new object[] { TranAlias, DateFrom, DateUpto, FKLocationID, FKUserID });
            if (Details != null && Details.Tables.Count > 0 && Details.Tables[0].Rows.Count > 0)
            {
                // The first table's name becomes the JSON key of the note list.
                Details.Tables[0].TableName = "PurchaseCDNlist";
                string data = JsonConvert.SerializeObject(Details);
                string URL = "https://api.karvygst.com/Save/GSTR2PurchaseCDN";
                string Method = "POST";
                string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                if (!string.IsNullOrWhiteSpace(transid))
                {
                    // Invalid purchase note records are requested for the trimmed transaction id.
                    err = ValidateDataKarvy("https://api.karvygst.com/GetData/PurchaseCDN?transid=" + transid.Trim() + "&&=&&type=invalid",
                        "GET", EMailID, Password);
                    if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataColumn column in err.Tables[0].Columns)
                        {
                            // Note number, note date and ValidationError keep their names; any
                            // other column gets ID appended.
                            if (!(column.ColumnName.ToUpper() == "RevisedDCNoteNo".ToUpper() || column.ColumnName.ToUpper() == "RevisedDCNoteDate".ToUpper() || column.ColumnName.ToUpper() == "VALIDATIONERROR"))
                                column.ColumnName = column.ColumnName + "ID";
                        }
                    }
                }
            }
            // Null when no rows or no transaction id, otherwise the renamed invalid-note set.
            return err;
        }
        /// <summary>
        /// Generate GST Returns for R1
        /// </summary>
        public void GenerateCSVR1(string TranAlias, DateTime DateFrom, DateTime DateUpto, Int64 FKLocationID, Int64 FKUserID)
        {
            // Nothing is queried or written unless the user confirms a folder; cancelling returns
            // without a message. All six CSV texts are built in memory and written together near
            // the end, so an exception while sorting rows leaves the folder untouched.
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            if (DialogResult.OK == folderDialog.ShowDialog())
            {
                string sDirectory = folderDialog.SelectedPath;
                // One builder per offline-tool sheet: b2b for buyers with a GSTIN, b2cl for buyers
                // without one on IGST invoices above 250000, b2cs for state-and-rate totals of the
                // remaining sales without a GSTIN, cdnr and cdnur for credit notes, and hsn for
                // the HSN summary.
                StringBuilder b2b = new StringBuilder();
                StringBuilder b2cl = new StringBuilder();
                StringBuilder b2cs = new StringBuilder();
                StringBuilder cdnr = new StringBuilder();
                StringBuilder cdnur = new StringBuilder();
                StringBuilder hsn = new StringBuilder();
                DataSet Details = new DataSet();
                // The sales rows are read once here and used twice: first for the b2b, b2cl and
                // b2cs split, later for the HSN summary.
                GlobalConnection.GetDataSet(Details, "uspGetGSTSales",
                    new string[] { "TranAlias", "DateFrom", "DateUpto", "FKLocationID", "FKUserID" },
                    new object[] { TranAlias, DateFrom, DateUpto, FKLocationID, FKUserID });
                // Working tables that aggregate before anything is written: b2bt and b2clt hold
                // one row per invoice number and combined rate, b2cst one row per place-of-supply
                // code and combined rate.
                DataTable b2bt = new DataTable();
                DataTable b2clt = new DataTable();
                DataTable b2cst = new DataTable();
                b2bt.Columns.Add("CustomerGSTIN", typeof(string));
                b2bt.Columns.Add("InvoiceNo", typeof(string));
                b2bt.Columns.Add("InvoiceDate", typeof(string));
                b2bt.Columns.Add("InvoiceValue", typeof(decimal));
                b2bt.Columns.Add("Pos", typeof(string));
                b2bt.Columns.Add("TaxRate", typeof(decimal));
                b2bt.Columns.Add("TaxableAmt", typeof(decimal));
                b2bt.Columns.Add("CessAmount", typeof(decimal));
                b2clt.Columns.Add("InvoiceNo", typeof(string));
                b2clt.Columns.Add("InvoiceDate", typeof(string));
                b2clt.Columns.Add("InvoiceValue", typeof(decimal));
                b2clt.Columns.Add("Pos", typeof(string));
                b2clt.Columns.Add("TaxRate", typeof(decimal));
                b2clt.Columns.Add("TaxableAmt", typeof(decimal));
                b2clt.Columns.Add("CessAmount", typeof(decimal));
                b2cst.Columns.Add("StateCode", typeof(string));
                b2cst.Columns.Add("StateName", typeof(string));
                b2cst.Columns.Add("TaxRate", typeof(decimal));
                b2cst.Columns.Add("TaxableAmt", typeof(decimal));
                try
                {
                    // date holds the reformatted invoice date of the current row; revdate is
                    // reused by the credit note loop further down.
                    string date, revdate;
                    foreach (DataRow temp1 in Details.Tables[0].Rows)
                    {
                        // InvoiceDate is read as dd/MM/yyyy text: characters 0-1 are the day, 3-4
                        // the month, 6-9 the year. The month becomes its abbreviated name by
                        // building the first of that month in a fixed year and formatting with MMM
                        // in the current culture, so day 05 and month 08 give 05-Aug- followed by
                        // the year. Text shorter than ten characters makes Substring throw, which
                        // the catch at the end reports.
                        date = temp1["InvoiceDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["InvoiceDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["InvoiceDate"].ToString().Substring(6, 4);
                        // b2b takes rows that have a customer GSTIN and a combined rate above
                        // zero; the combined rate adds IGST, CGST, SGST and UTGST.
                        if (!string.IsNullOrWhiteSpace(temp1["CustomerGSTIN"].ToString()) && (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])) > 0)
                        {
                            // Looks for a row with the same invoice number and combined rate, so
                            // lines of one invoice at one rate merge. Lines of 1000 and 500 at 9+9
                            // and one of 200 at 2.5+2.5 on the same invoice give two rows: rate 18
                            // with 1000+500 = 1500 and rate 5 with 200.
                            DataRow[] rows = b2bt.Select("InvoiceNo='" + temp1["InvoiceNo"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                            if (rows.Length > 0)
                            {
                                // Only taxable and cess amounts accumulate; GSTIN, invoice value,
                                // date and place of supply keep the values of the first line seen.
                                rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]);
                                rows[0]["CessAmount"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CessAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CessAmount"]);
                            }
                            else
                            {
                                DataRow temp = b2bt.NewRow();
                                temp["CustomerGSTIN"] = temp1["CustomerGSTIN"];
                                temp["InvoiceNo"] = temp1["InvoiceNo"];
                                temp["InvoiceDate"] = date;
                                temp["InvoiceValue"] = temp1["InvoiceValue"];
                                // Place of supply is stored as code, hyphen, state name, the form
                                // the CSV writes out unchanged.
                                temp["Pos"] = temp1["Pos"] + "-" + temp1["StateName"];
                                // Adding all four components lets an intra-state line at 9+9 and
                                // an inter-state line at 18 both land under rate 18.
                                temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                temp["TaxableAmt"] = temp1["TaxableValue"];
                                temp["CessAmount"] = temp1["CessAmount"];
                                b2bt.Rows.Add(temp);
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["CustomerGSTIN"].ToString()) && GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["InvoiceValue"]) > 250000)
                        {
                            // b2cl gets rows with no customer GSTIN, a nonzero IGST rate and an
                            // invoice value strictly above 250000; they merge by invoice number
                            // and combined rate just as in b2b.
                            DataRow[] rows = b2clt.Select("InvoiceNo='" + temp1["InvoiceNo"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                            if (rows.Length > 0)
                            {
                                // Taxable and cess amounts of further lines at the same rate add
                                // to the first line's row.
                                rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]);
                                rows[0]["CessAmount"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CessAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CessAmount"]);
                            }
                            else
                            {
                                DataRow temp = b2clt.NewRow();
                                temp["InvoiceNo"] = temp1["InvoiceNo"];
                                temp["InvoiceDate"] = date;
                                temp["InvoiceValue"] = temp1["InvoiceValue"];
                                temp["Pos"] = temp1["Pos"] + "-" + temp1["StateName"];
                                temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                temp["TaxableAmt"] = temp1["TaxableValue"];
                                temp["CessAmount"] = temp1["CessAmount"];
                                b2clt.Rows.Add(temp);
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["CustomerGSTIN"].ToString()))
                        {
                            // The rest of the rows without a GSTIN go to b2cs when they carry IGST
                            // on an invoice of at most 250000, or any CGST rate. A row without a
                            // GSTIN that has neither rate, and a row with a GSTIN but a zero
                            // combined rate, reach none of the three tables.
                            if ((GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["InvoiceValue"]) <= 250000) || GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) > 0)
                            {
                                // b2cs is keyed by Pos code and combined rate, so all small sales
                                // to one state at one rate become a single line whatever their
                                // invoice numbers.
                                DataRow[] rows = b2cst.Select("StateCode='" + temp1["Pos"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                                if (rows.Length > 0)
                                {
                                    // Only the taxable value is summed; b2cs keeps no cess or
                                    // invoice figures.
                                    rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]);
                                }
                                else
                                {
                                    // A new group takes its state name from the first row that
                                    // opens it.
                                    DataRow temp = b2cst.NewRow();
                                    temp["StateCode"] = temp1["Pos"];
                                    temp["StateName"] = temp1["StateName"];
                                    temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                    temp["TaxableAmt"] = temp1["TaxableValue"];
                                    b2cst.Rows.Add(temp);
                                }
                            }
                        }
                    }
                    #region CSV Write
                    // The header ends in a comma, and each row below ends in empty fields so the
                    // column counts line up.
                    b2b.AppendLine("GSTIN/UIN of Recipient,Invoice Number,Invoice date,Invoice Value,Place Of Supply,Reverse Charge,Invoice Type,E-Commerce GSTIN,Rate,Taxable Value,Cess Amount,");
                    foreach (DataRow temp in b2bt.Rows)
                    {
                        // Reverse charge N, invoice type Regular and an empty e-commerce GSTIN are
                        // written for every row. The stored dd-MMM-yyyy text goes back through
                        // BrironexConvert.ToDateTime and is printed as dd-MMM-yy, a two-digit
                        // year.
                        b2b.AppendLine(temp["CustomerGSTIN"].ToString() + "," + temp["InvoiceNo"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["InvoiceDate"]).ToString("dd-MMM-yy") + "," + temp["InvoiceValue"].ToString() + "," + temp["Pos"].ToString() + ",N,Regular,," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + ",,");
                    }
                    b2cl.AppendLine("Invoice Number, Invoice date,Invoice Value, Place Of Supply, Rate, Taxable Value,Cess Amount, E-Commerce GSTIN,");
                    foreach (DataRow temp in b2clt.Rows)
                    {
                        // Cess and e-commerce GSTIN columns are left empty for b2cl rows.
                        b2cl.AppendLine(temp["InvoiceNo"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["InvoiceDate"]).ToString("dd-MMM-yy") + "," + temp["InvoiceValue"].ToString() + "," + temp["Pos"].ToString() + "," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + ",,");
                    }
                    // Credit notes for the same five filters come from uspGetSalesCrNote and feed
                    // cdnr, cdnur and, by subtraction, the b2cs totals built above.
                    DataSet CrNote = new DataSet();
                    string[] fields = new string[] { "TranAlias", "DateFrom", "DateUpto", "FKLocationID", "FKUserID" };
                    object[] values = new object[] { TranAlias, DateFrom, DateUpto, FKLocationID, FKUserID };
                    GlobalConnection.GetDataSet(CrNote, "uspGetGSTSalesCrNote", fields, values);
                    // cdnrt and cdnurt hold one row per note number and combined rate, carrying
                    // the original invoice's number and date beside the note's own.
                    DataTable cdnrt = new DataTable();
                    DataTable cdnurt = new DataTable();
                    cdnrt.Columns.Add("CustomerGSTIN", typeof(string));
                    cdnrt.Columns.Add("InvoiceNo", typeof(string));
                    cdnrt.Columns.Add("InvoiceDate", typeof(string));
                    cdnrt.Columns.Add("CDNNo", typeof(string));
                    cdnrt.Columns.Add("CDNDate", typeof(string));
                    cdnrt.Columns.Add("InvoiceValue", typeof(decimal));
                    cdnrt.Columns.Add("Pos", typeof(string));
                    cdnrt.Columns.Add("TaxRate", typeof(decimal));
                    
                    cdnrt.Columns.Add("TaxableAmt", typeof(decimal));
                    cdnrt.Columns.Add("CessAmount", typeof(decimal));
                    cdnurt.Columns.Add("InvoiceNo", typeof(string));
                    cdnurt.Columns.Add("InvoiceDate", typeof(string));
                    cdnurt.Columns.Add("CDNNo", typeof(string));
                    cdnurt.Columns.Add("CDNDate", typeof(string));
                    cdnurt.Columns.Add("InvoiceValue", typeof(decimal));
                    cdnurt.Columns.Add("Pos", typeof(string));
                    cdnurt.Columns.Add("TaxRate", typeof(decimal));
                    cdnurt.Columns.Add("TaxableAmt", typeof(decimal));
                    cdnurt.Columns.Add("CessAmount", typeof(decimal));
                    foreach (DataRow temp1 in CrNote.Tables[0].Rows)
                    {
                        // A note with a blank original invoice date falls back to the note's own
                        // date; the fallback is written into the fetched row, so later reads of
                        // that row see it too.
                        if (temp1["OrginalInvDate"].ToString() == "")
                            temp1["OrginalInvDate"] = temp1["RevisedDCNoteDate"];
                        // Same dd/MM/yyyy to dd-MMM-yyyy reshaping as for invoices, applied to the
                        // original invoice date.
                        date = temp1["OrginalInvDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["OrginalInvDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["OrginalInvDate"].ToString().Substring(6, 4);
                        revdate = temp1["RevisedDCNoteDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["RevisedDCNoteDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["RevisedDCNoteDate"].ToString().Substring(6, 4);
                        // Registered notes need a GSTIN and a combined rate above zero, the same
                        // test as b2b but on the GSTIN column.
                        if (!string.IsNullOrWhiteSpace(temp1["GSTIN"].ToString()) && (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])) > 0)
                        {
                            // Lines merge on note number (RevisedDCNoteNo) and combined rate; the
                            // first line supplies the original invoice number, dates and note
                            // value.
                            DataRow[] rows = cdnrt.Select("CDNNo='" + temp1["RevisedDCNoteNo"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                            if (rows.Length > 0)
                            {
                                // DiffValue, the line's differential taxable amount, and the cess
                                // add up across merged lines.
                                rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["DiffValue"]);
                                rows[0]["CessAmount"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CessAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CessAmount"]);
                            }
                            else
                            {
                                DataRow temp = cdnrt.NewRow();
                                temp["CustomerGSTIN"] = temp1["GSTIN"];
                                temp["InvoiceNo"] = temp1["OrginalInvNo"];
                                temp["InvoiceDate"] = date;
                                // DataRow lookups by column name ignore case when only one column
                                // matches, so CDNNO fills the CDNNo column.
                                temp["CDNNO"] = temp1["RevisedDCNoteNo"];
                                temp["CDNDate"] = temp1["RevisedDCNoteDate"];
                                // InvoiceValue here holds the note's TotalDiffValue, which the CSV
                                // later writes as the note value.
                                temp["InvoiceValue"] = temp1["TotalDiffValue"];
                                temp["Pos"] = temp1["Pos"] + "-"+temp1["StateName"];
                                temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                temp["TaxableAmt"] = temp1["DiffValue"];
                                temp["CessAmount"] = temp1["CessAmount"];
                                cdnrt.Rows.Add(temp);
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GSTIN"].ToString()) && GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["TotalDiffValue"]) > 250000)
                        {
                            // Unregistered notes with IGST and a TotalDiffValue above 250000 go to
                            // cdnur, merged by note number and rate.
                            DataRow[] rows = cdnurt.Select("CDNNo='" + temp1["RevisedDCNoteNo"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                            if (rows.Length > 0)
                            {
                                rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["DiffValue"]);
                                rows[0]["CessAmount"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CessAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CessAmount"]);
                            }
                            else
                            {
                                DataRow temp = cdnurt.NewRow();
                                temp["InvoiceNo"] = temp1["OrginalInvNo"];
                                temp["InvoiceDate"] = date;
                                // The note number and raw note date are stored; the date is
                                // reformatted only when the row is written.
                                temp["CDNNO"] = temp1["RevisedDCNoteNo"];
                                temp["CDNDate"] = temp1["RevisedDCNoteDate"];
                                temp["InvoiceValue"] = temp1["TotalDiffValue"];
                                temp["Pos"] = temp1["Pos"] + "-" + temp1["StateName"];
                                temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                temp["TaxableAmt"] = temp1["DiffValue"];
                                temp["CessAmount"] = temp1["CessAmount"];
                                cdnurt.Rows.Add(temp);
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GSTIN"].ToString()))
                        {
                            // Smaller unregistered notes, by the same rule as b2cs sales, do not
                            // get a line of their own but reduce the b2cs group of the same place
                            // of supply and rate.
                            if ((GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["TotalDiffValue"]) <= 250000) || GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) > 0)
                            {
                                DataRow[] rows = b2cst.Select("StateCode='" + temp1["Pos"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"])));
                                if (rows.Length > 0)
                                {
                                    // A group holding 10000 of sales at rate 18 for one state
                                    // drops to 8500 after a note with DiffValue 1500.
                                    rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) - GeneralClass.BrironexConvert.ToDecimal(temp1["DiffValue"]);
                                }
                                else
                                {
                                    DataRow temp = b2cst.NewRow();
                                    temp["StateCode"] = temp1["Pos"];
                                    temp["StateName"] = temp1["StateName"];
                                    temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTRate"]);
                                    // With no matching sales group the note opens one with a
                                    // negative value, here -1500, so b2cs can carry negative
                                    // taxable values.
                                    temp["TaxableAmt"] = -1 * GeneralClass.BrironexConvert.ToDecimal(temp1["DiffValue"]);
                                    b2cst.Rows.Add(temp);
                                }
                            }
                        }
                    }
                    // b2cs is written only now, after the credit note pass, so every total is net
                    // of returns; moving this loop above the note loop would leave the
                    // subtractions out.
                    b2cs.AppendLine("Type,Place Of Supply,Rate,Taxable Value, Cess Amount,E - Commerce GSTIN,");
                    foreach (DataRow temp in b2cst.Rows)
                    {
                        b2cs.AppendLine("OE," + temp["StateCode"].ToString() + "-" + temp["StateName"].ToString() + "," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + ",,,");
                    }
                    cdnr.AppendLine("GSTIN / UIN of Recipient, Invoice/ Advance Receipt Number, Invoice/ Advance Receipt date, Note/ Refund Voucher Number, Note/ Refund Voucher date, Document Type,Reason For Issuing document, Place Of Supply, Note/ Refund Voucher Value, Rate, Taxable Value,Cess Amount, Pre GST");
                    foreach (DataRow temp in cdnrt.Rows)
                    {
                        // Document type C, reason 01-Sales Return and Pre GST N are the same for
                        // every note; temp["pos"] reaches the Pos column through the
                        // case-insensitive lookup.
                        cdnr.AppendLine(temp["CustomerGSTIN"].ToString() + "," + temp["InvoiceNo"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["InvoiceDate"]).ToString("dd-MMM-yy") + "," + temp["CDNNO"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["CDNDate"]).ToString("dd-MMM-yy") + ",C,01-Sales Return,"+temp["pos"].ToString()+"," + temp["InvoiceValue"].ToString() + "," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + "," + temp["CessAmount"].ToString() + ",N");
                    }
                    cdnur.AppendLine(" UR Type, Note/ Refund Voucher Number, Note/ Refund Voucher date, Document Type,Invoice / Advance Receipt Number, Invoice/ Advance Receipt date, Reason For Issuing document,Place Of Supply,Note / Refund Voucher Value, Rate, Taxable Value,Cess Amount, Pre GST");
                    foreach (DataRow temp in cdnurt.Rows)
                    {
                        // Every unregistered note is written with UR Type B2CL, followed by note
                        // number and date before the original invoice's.
                        cdnur.AppendLine("B2CL," + temp["CDNNo"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["CDNDate"]).ToString("dd-MMM-yy") + ",C," + temp["InvoiceNo"].ToString() + "," + GeneralClass.BrironexConvert.ToDateTime(temp["InvoiceDate"]).ToString("dd-MMM-yy") + ",01-Sales Return," + temp["pos"].ToString() + "," + temp["InvoiceValue"].ToString() + "," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + "," + temp["CessAmount"].ToString() + ",N");
                    }
                    // HSN summary table: one row per HSN code with quantity, total value, taxable
                    // value and the three tax columns.
                    DataTable hsnt = new DataTable();
                    hsnt.Columns.Add("HSNCODE", typeof(string));
                    hsnt.Columns.Add("TotalQty", typeof(decimal));
                    hsnt.Columns.Add("TotalValue", typeof(decimal));
                    hsnt.Columns.Add("TaxableAmt", typeof(decimal));
                    hsnt.Columns.Add("CGSTAmt", typeof(decimal));
                    hsnt.Columns.Add("SGSTAmt", typeof(decimal));
                    hsnt.Columns.Add("IGSTAmt", typeof(decimal));
                    // The summary reads the sales rows only; credit notes are not deducted from
                    // any HSN total.
                    foreach (DataRow temp1 in Details.Tables[0].Rows)
                    {
                        // Grouping compares the HSNSAC text as it stands, while the output trims
                        // it, so codes differing only by trailing spaces form separate rows that
                        // print the same code.
                        DataRow[] rows = hsnt.Select("HSNCODE='" + temp1["HSNSAC"] + "'");
                        if (rows.Length > 0)
                        {
                            // Quantity stays 0 for every code, since only 0 is ever added to it.
                            rows[0]["TotalQty"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TotalQty"]) + 0;
                            // Total value is taxable value plus all four tax amounts: a line of
                            // 1000 with CGST 90 and SGST 90 adds 1180.
                            rows[0]["TotalValue"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TotalValue"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTAmount"]);
                            rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]);
                            rows[0]["CGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmount"]);
                            // The State/UT column takes SGST and UTGST together, so both land in
                            // one output field.
                            rows[0]["SGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["SGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTAmount"]);
                            rows[0]["IGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["IGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmount"]);
                        }
                        else
                        {
                            DataRow temp = hsnt.NewRow();
                            temp["HSNCODE"] = temp1["HSNSAC"];
                            temp["TotalQty"] = 0;
                            temp["TotalValue"] = GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableValue"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTAmount"]);
                            temp["TaxableAmt"] = temp1["TaxableValue"];
                            temp["CGSTAmt"] = temp1["CGSTAmount"];
                            temp["SGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(temp1["SGSTAmount"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["UTGSTAmount"]);
                            temp["IGSTAmt"] = temp1["IGSTAmount"];
                            hsnt.Rows.Add(temp);
                        }
                    }
                    hsn.AppendLine("HSN,Description,UQC,Total Quantity,Total Value,Taxable Value,Integrated Tax Amount,Central Tax Amount,State/UT Tax Amount,Cess Amount");
                    foreach (DataRow temp in hsnt.Rows)
                    {
                        // Description Goods and UQC NOS-NUMBERS are fixed for every code; the cess
                        // column is left empty.
                        hsn.AppendLine(temp["HSNCODE"].ToString().Trim() + ",Goods,NOS-NUMBERS," + temp["TotalQty"].ToString() + "," + temp["TotalValue"].ToString() + "," + temp["TaxableAmt"].ToString() + "," + temp["IGSTAmt"].ToString() + "," + temp["CGSTAmt"].ToString() + "," + temp["SGSTAmt"].ToString() + ",");
                    }
                    // File.WriteAllText replaces any existing file of the same name in the chosen
                    // folder. The six writes are separate, so a failure partway leaves earlier
                    // files replaced and later ones as they were.
                    File.WriteAllText(sDirectory + @"\b2b.csv", b2b.ToString());
                    File.WriteAllText(sDirectory + @"\b2cl.csv", b2cl.ToString());
                    File.WriteAllText(sDirectory + @"\b2cs.csv", b2cs.ToString());
                    File.WriteAllText(sDirectory + @"\cdnr.csv", cdnr.ToString());
                    File.WriteAllText(sDirectory + @"\cdnur.csv", cdnur.ToString());
                    File.WriteAllText(sDirectory + @"\hsn.csv", hsn.ToString());
                    #endregion
                    // Shown only after all six files were written.
                    MessageBox.Show("CSV Files with name b2b.csv, b2cl.csv, b2cs.csv, cdnr.csv, cdnur.csv, hsn.csv is Generated" + "\r\n"
                    + "\r\n" + "Please find the links related to offline tool provided by government for GST returns." + "\r\n" + " 1.Download Link Offline Tool" + "\r\n" + "https://www.gst.gov.in/download/returns" + "\r\n" + "2.Downloading and Installing Offline Utility" + "\r\n" + "https://www.gst.gov.in/help/video/downloadingandinstallingofflineutility" + "\r\n" + "3.Uploading Invoices using the Excel Templates" + "\r\n" + "https://www.gst.gov.in/help/video/uploadinginvoicesusingexceltemplates" + "\r\n" + "4.Step - by - step User Manual on uploading invoice data through Returns Offline Utility and troubleshooting" + "\r\n" + "https://tutorial.gst.gov.in/downloads/invoiceuploadVeidofflineutility.pdf");
                }
                catch (Exception ex)
                {
                    // Any exception from querying, sorting or writing goes to
                    // GlobalError.ErrorHandling with code 100 and the Karvy_Upload tag, and the
                    // method then returns normally.
                    GlobalError.ErrorHandling(100, ex, true, ex.Message, "Karvy_Upload");
                }
            }
        }
        #endregion
        #region Foxpro

        #region Upload Methods Foxpro
        /// <summary>
        /// Upload Sales Invoice
        /// </summary>
        public string UploadSalesFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp, bool UploadData = true)
        {
            // errStr gathers every problem as text lines and is what the method returns, so an
            // empty string means nothing was collected; a rejected upload is shown by
            // UploadDataKarvy's own dialog instead.
            StringBuilder errStr = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            // ExecutableDir is split at its last backslash: the part before is the folder
            // GetCompany opens through the FoxPro provider, the part after is matched against the
            // company's CODIR. X:\Data\CO01 gives X:\Data and CO01. With no backslash the index is
            // -1 and the Substring calls inside the try throw, which the outer catch reports.
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                DataSet err = null;
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                // SI vouchers; false keeps return amounts unsigned, see GetBilDetails.
                DataSet Details = GetBilDetails("SI", DateFrom, DateUpto, pComp, false);
                // Counts entries written so far, starting at 1; it decides whether a separating
                // comma is needed.
                int i = 1;
                // A period with no rows only shows No Data Exist and returns an empty string.
                if (Details.Tables[0].Rows.Count > 0)
                {
                    // True posts JSON to Karvy; false writes a new worksheet into an Excel file
                    // the user names.
                    if (UploadData)
                    {
                        // The JSON is assembled as text rather than serialized, so any value added
                        // here needs its own escaping, as the party name gets below.
                        sb.AppendLine("{\"salesinvoicelist\":[");
                        foreach (DataRow temp in Details.Tables[0].Rows)
                        {
                            // A GSTIN whose first two characters are not digits is reported and
                            // skipped.
                            if (temp["GST"].ToString().Trim() != "" && temp["GST"].ToString().Trim().Length >= 2 && !General.IsDigit(temp["GST"].ToString().Trim().Substring(0, 2)))
                            {
                                errStr.AppendLine("Invoice No : " + temp["InvNo"].ToString() + " Invoice Date : " + temp["EntryDate"].ToString() + " Error : Invalid GSTIN Format, First Two Characers must be state code ");
                                continue;
                            }
                            // Rows where the party GSTIN equals the company's own GSTIN are
                            // skipped. i counts the lines written, and a comma goes before each
                            // one after the first.
                            if (string.IsNullOrWhiteSpace(temp["GST"].ToString()) || Company.Tables[0].Rows[0]["COGSTNO"].ToString() != temp["GST"].ToString())
                            {
                                if (i > 1)
                                    sb.AppendLine(",");
                                sb.AppendLine("{");
                                // processgstin and statecode come from the single company row read
                                // at the start, repeated in every entry.
                                sb.AppendLine("\"processgstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString() + "\",");
                                sb.AppendLine("\"branchcode\":\"\",");
                                sb.AppendLine("\"statecode\":\"" + Company.Tables[0].Rows[0]["COSTCODE"].ToString() + "\",");
                                // Values are concatenated into the JSON by hand, so backslashes
                                // and slashes in party names are replaced with spaces, and quotes
                                // are escaped.
                                sb.AppendLine("\"CustomerName\":\"" + temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ").Replace("\"", "\\\"") + "\",");
                                sb.AppendLine("\"CustomerGSTIN\":\"" + temp["GST"].ToString() + "\",");
                                // Series and voucher number join with no separator, so series SA
                                // and number 12 give SA12.
                                sb.AppendLine("\"InvoiceNo\":\"" + temp["Series"].ToString() + temp["InvNo"].ToString() + "\",");
                                sb.AppendLine("\"InvoiceDate\":\"" + temp["EntryDate"].ToString() + "\",");
                                sb.AppendLine("\"Invoicevalue\":\"" + temp["BillAmt"].ToString() + "\",");
                                sb.AppendLine("\"pos\":\"" + temp["StateCode"].ToString() + "\",");
                                // ReverseCharge is converted through BrironexConvert.ToBoolean and
                                // sent as yes or no.
                                sb.AppendLine("\"reverseCharge\":\"" + (GeneralClass.BrironexConvert.ToBoolean(temp["ReverseCharge"]) ? "yes" : "no") + "\",");
                                sb.AppendLine("\"ecommerceGSTIN\":\"\",");
                                // The query yields one row per voucher, tax line and HSN code, so
                                // an invoice with two HSN codes posts two entries sharing
                                // InvoiceNo and Invoicevalue.
                                sb.AppendLine("\"hsnsac\":\"" + temp["HSNCODE"].ToString() + "\",");
                                sb.AppendLine("\"taxablevalue\":\"" + temp["TaxableAmt"].ToString() + "\",");
                                sb.AppendLine("\"igstRate\":\"" + temp["IGSTRate"].ToString() + "\",");
                                sb.AppendLine("\"igstAmount\":\"" + temp["IGSTAmt"].ToString() + "\",");
                                sb.AppendLine("\"cgstRate\":\"" + temp["CGSTRate"].ToString() + "\",");
                                sb.AppendLine("\"cgstAmount\":\"" + temp["CGSTAmt"].ToString() + "\",");
                                // The query's TaxRate and TaxAmt columns, taken from GLTAXRATE and
                                // GLTAXAMT, are sent as the SGST figures.
                                sb.AppendLine("\"sgstRate\":\"" + temp["TaxRate"].ToString() + "\",");
                                sb.AppendLine("\"sgstAmount\":\"" + temp["TaxAmt"].ToString() + "\",");
                                sb.AppendLine("\"advanceTax\":\"\",");
                                sb.AppendLine("\"advanceDocumentNo\":\"\",");
                                // Quantity, UQC, cess, UTGST and advance fields go out as empty
                                // strings for every entry.
                                sb.AppendLine("\"quantity\":\"\",");
                                sb.AppendLine("\"uqc\":\"\",");
                                sb.AppendLine("\"cessRate\":\"\",");
                                sb.AppendLine("\"cessAmount\":\"\",");
                                sb.AppendLine("\"utgstRate\":\"\",");
                                sb.AppendLine("\"utgstAmount\":\"\",");
                                // A party with a GSTIN is sent as invoice type R and gstin
                                // available yes; one without gets an empty type and no.
                                sb.AppendLine("\"invType\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "\",");
                                sb.AppendLine("\"isgstinAvailable\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "no" : "yes") + "\",");
                                sb.AppendLine("\"documentDate\":\"\",");
                                // yes only when the company has no GSTIN of its own and the party
                                // has one; every other combination sends no.
                                sb.AppendLine("\"attractReverseCharge\":\"" + (string.IsNullOrWhiteSpace(Company.Tables[0].Rows[0]["COGSTNO"].ToString()) && !string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "yes" : "no") + "\",");
                                // The HSN code doubles as the product id.
                                sb.AppendLine("\"productID\":\"" + temp["HSNCODE"].ToString() + "\"");
                                sb.AppendLine("}");
                                i++;
                            }
                        }
                        // Closes the array and the outer object; with every row skipped the body
                        // is just the empty list.
                        sb.AppendLine("]}");
                        string data = sb.ToString();
                        string URL = "https://api.karvygst.com/Save/GSTR1SalesInvoice";
                        string Method = "POST";
                        // Same endpoint as UploadSalesData, but fed with the hand-built JSON
                        // instead of a serialized DataSet.
                        string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                        if (!string.IsNullOrWhiteSpace(transid))
                        {
                            err = ValidateDataKarvy("https://api.karvygst.com/GetData/SalesInvoice?transid=" + transid.Trim() + "&&=&&type=invalid",
                            "GET", EMailID, Password);
                            if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                            {
                                // Each invalid record adds one line built from its invoiceNo,
                                // InvoiceDate and validationError fields.
                                foreach (DataRow row in err.Tables[0].Rows)
                                    errStr.AppendLine("Invoice No : " + row["invoiceNo"].ToString() + " Invoice Date : " + row["InvoiceDate"].ToString() + " Error : " + row["validationError"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // The workbook path comes from a save dialog; cancelling yields an empty
                        // string and nothing is written. Unlike the JSON branch, this branch
                        // writes every row, including those with a malformed GSTIN or the
                        // company's own.
                        string strCon = GetFileConnectionStr();
                        if (strCon != "")
                        {
                            // The command waits up to 1200 seconds per statement before timing
                            // out.
                            OleDbConnection cn = new OleDbConnection(strCon);
                            OleDbCommand cmd = new OleDbCommand();
                            cmd.CommandTimeout = 1200;
                            cmd.Connection = cn;
                            try
                            {
                                cn.Open();
                                string strSQL;
                                // CREATE TABLE through the Excel OLE DB provider adds a worksheet
                                // named Sheet1 with these headings. The inserts below list no
                                // column names, so their values must follow this column order
                                // exactly; a column added here needs a value at the same position
                                // below.
                                strSQL = "CREATE TABLE [Sheet1]([GSTIN/ UIN] NVarchar(15),[Invoice Type] NVarchar(1),[Name of the customer] NVarchar(100),"
                                    + "[Invoice no] NVarchar(50),[Invoice date] NVarchar(10),[Invoice Value] Decimal(18,2),[HSN/ SAC] NVarchar(10),"
                                    + "[Product ID] NVarchar(10),[Quantity] NVarchar(10),[UQC] NVarchar(10),[Taxable value] Decimal(18,2),[IGST rate] Decimal(18,2) ,"
                                    + "[IGST amount] Decimal(18,2),[CGST rate] Decimal(18,2),[CGST amount] Decimal(18,2),[SGST rate] Decimal(18,2),[SGST amount] Decimal(18,2),"
                                    + "[UTGST rate] Decimal(18,2),[UTGST amount] Decimal(18,2),[Cess rate] Decimal(18,2),[Cess amount] Decimal(18,2),"
                                    + "[Recepient state code] NVarchar(10),[POS] NVarchar(10),[GSTIN of e-commerce operator] NVarchar(10),[Whether Reverse charge] NVarchar(10),"
                                    + "[Reverse charge]  Decimal(18,2),[Whether Advance Tax] NVarchar(10),[Advance Document No] NVarchar(10),[Advance Document Date] NVarchar(10),"
                                    + "[Process GSTIN] NVarchar(15),[Branch Code] NVarchar(10))";
                                cmd.CommandText = strSQL;
                                cmd.ExecuteNonQuery();
                                foreach (DataRow temp in Details.Tables[0].Rows)
                                {
                                    strSQL = "Insert Into [Sheet1] Values(";
                                    // Text values pass through SqlText, which doubles single
                                    // quotes so a party name containing an apostrophe stays one
                                    // literal.
                                    strSQL += "'" + SqlText(temp["GST"]) + "',";
                                    // Invoice type R for parties with a GSTIN, empty otherwise, as
                                    // in the JSON branch.
                                    strSQL += "'" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "',";
                                    strSQL += "'" + SqlText(temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ")) + "',";
                                    strSQL += "'" + SqlText(temp["Series"].ToString() + temp["InvNo"].ToString()) + "',";
                                    // EntryDate and BillAmt are quoted as they come from the
                                    // query's own formatting, without SqlText.
                                    strSQL += "'" + temp["EntryDate"].ToString() + "',";
                                    strSQL += "'" + temp["BillAmt"].ToString() + "',";
                                    strSQL += "'" + SqlText(temp["HSNCODE"]) + "',";
                                    // The HSN code is written twice, as HSN/SAC and as Product ID.
                                    strSQL += "'" + SqlText(temp["HSNCODE"]) + "',";
                                   
                                    // Quantity and UQC are left empty.
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";
                                    // Amounts and rates are appended bare, so they reach the
                                    // Decimal columns as numeric literals.
                                    strSQL += temp["TaxableAmt"].ToString() + ",";
                                    strSQL += temp["IGSTRate"].ToString() + ",";
                                    strSQL += temp["IGSTAmt"].ToString() + ",";
                                    strSQL += temp["CGSTRate"].ToString() + ",";
                                    strSQL += temp["CGSTAmt"].ToString() + ",";
                                    strSQL += temp["TaxRate"].ToString() + ",";
                                    strSQL += temp["TaxAmt"].ToString() + ",";
                                    // UTGST rate and amount and cess rate and amount are all
                                    // written as 0.
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    // The party's state code fills both the recipient state code
                                    // and the POS column.
                                    strSQL += "'" + SqlText(temp["StateCode"]) + "',";
                                    strSQL += "'" + SqlText(temp["StateCode"]) + "',";
                                    // E-commerce GSTIN, reverse charge flags and advance tax
                                    // fields are empty or 0.
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";
                                    strSQL += "'0',";
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";
                                    // Process GSTIN is the company's own; branch code is empty.
                                    strSQL += "'" + SqlText(Company.Tables[0].Rows[0]["COGSTNO"]) + "',";
                                    strSQL += "'" + "')";
                                    // A failing insert ends the loop; rows inserted before it stay
                                    // in the workbook and the exception text is returned.
                                    cmd.CommandText = strSQL;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception excp)
                            {
                                GlobalError.ErrorHandling(100, excp, true, excp.Message, "Karvy_Upload");
                                errStr.Append(excp.Message);
                            }
                            finally
                            {
                                // Closes the connection whether or not a statement failed.
                                if (cn.State == ConnectionState.Open)
                                    cn.Close();
                            }
                        }
                    }
                }
                else
                {
                    // Shown instead of any upload or file when the period has no SI rows.
                    GlobalError.Show("No Data Exist", "Upload");
                }
            }
            catch (Exception exp)
            {
                // Any exception outside the Excel block, such as a missing company row or a
                // failing request, is logged and its message returned.
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "Karvy_Upload");
                errStr.Append(exp.Message);
            }
            return errStr.ToString();
        }
        /// <summary>
        /// Upload Sales Cr Note
        /// </summary>
        public string UploadSalesCrNoteFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp, bool UploadData = true)
        {
            StringBuilder errStr = new StringBuilder();
            // The builder starts with the list prefix, so the loop only adds the entries.
            StringBuilder sb = new StringBuilder("{\"salescdnlist\":[");
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                DataSet err = null;
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                // SR vouchers; with false the amounts keep the sign they have in the tables.
                DataSet Details = GetBilDetails("SR", DateFrom, DateUpto, pComp, false);
                int i = 1;
                if (Details.Tables[0].Rows.Count > 0)
                {
                    if (UploadData)
                    {
                        foreach (DataRow temp in Details.Tables[0].Rows)
                        {
                            // A GSTIN whose first two characters are not digits is reported with
                            // the voucher number and date, and the note is left out.
                            if (temp["GST"].ToString().Trim() != "" && temp["GST"].ToString().Trim().Length >= 2 && !General.IsDigit(temp["GST"].ToString().Trim().Substring(0, 2)))
                            {
                                errStr.AppendLine("Invoice No : " + temp["InvNo"].ToString() + " Invoice Date : " + temp["EntryDate"].ToString() + " Error : Invalid GSTIN Format, First Two Characers must be state code ");
                                continue;
                            }
                            // Unlike the sales invoice upload, notes are not filtered against the
                            // company's own GSTIN; only a malformed GSTIN drops a note.
                            if (i > 1)
                                sb.AppendLine(",");
                            sb.AppendLine("{");
                            sb.AppendLine("\"processgstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString() + "\",");
                            sb.AppendLine("\"branchcode\":\"\",");
                            sb.AppendLine("\"GSTIN\":\"" + temp["GST"].ToString() + "\",");
                            sb.AppendLine("\"CustomerName\":\"" + temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ").Replace("\"", "\\\"") + "\",");
                            // A positive taxable amount is sent as Credit, zero or negative as
                            // Debit. System.Convert.ToDecimal throws on a DBNull amount, which
                            // ends the whole upload through the outer catch.
                            if (System.Convert.ToDecimal(temp["TaxableAmt"]) > 0)
                                sb.AppendLine("\"Typeofnote\":\"Credit\",");
                            else
                                sb.AppendLine("\"Typeofnote\":\"Debit\",");
                            // The note's own number and date come from the return voucher: series
                            // plus voucher number, and its entry date.
                            sb.AppendLine("\"RevisedDCNoteNo\":\"" + temp["Series"].ToString() + temp["InvNo"].ToString() + "\",");
                            sb.AppendLine("\"RevisedDCNoteDate\":\"" + temp["EntryDate"].ToString() + "\",");
                            sb.AppendLine("\"RegType\":\"\",");
                            // TotalDiffValue is BillAmt, which the query returns as an absolute
                            // value.
                            sb.AppendLine("\"TotalDiffValue\":\"" + temp["BillAmt"].ToString() + "\",");
                            // Every note is sent with reason Others and an empty reason text.
                            sb.AppendLine("\"ReasonForNote\":\"Others\",");
                            sb.AppendLine("\"ReasonForNoteText\":\"\",");
                            sb.AppendLine("\"TypeOfInvoice\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "\",");
                            // The original invoice number and date come from the detail line's
                            // GLDREFNO and its formatted REFDDATE.
                            sb.AppendLine("\"OrginalInvNo\":\"" + temp["GLDREFNO"].ToString()+ "\",");
                            sb.AppendLine("\"OrginalInvDate\":\"" + temp["REFDDATE"].ToString() + "\",");
                            // DiffValue is the line's taxable amount; the tax rates and amounts
                            // follow the same SGST mapping as invoices.
                            sb.AppendLine("\"DiffValue\":\"" + temp["TaxableAmt"].ToString() + "\",");
                            sb.AppendLine("\"IGSTRate\":\"" + temp["IGSTRate"].ToString() + "\",");
                            sb.AppendLine("\"IGSTAmount\":\"" + temp["IGSTAmt"].ToString() + "\",");
                            sb.AppendLine("\"CGSTRate\":\"" + temp["CGSTRate"].ToString() + "\",");
                            sb.AppendLine("\"CGSTAmount\":\"" + temp["CGSTAmt"].ToString() + "\",");
                            sb.AppendLine("\"SGSTRate\":\"" + temp["TaxRate"].ToString() + "\",");
                            sb.AppendLine("\"SGSTAmount\":\"" + temp["TaxAmt"].ToString() + "\",");
                            sb.AppendLine("\"UTGSTRate\":\"\",");
                            sb.AppendLine("\"UTGSTAmount\":\"\",");
                            sb.AppendLine("\"CessRate\":\"\",");
                            sb.AppendLine("\"CessAmount\":\"\"");
                            sb.AppendLine("}");
                            i++;
                        }
                        sb.AppendLine("]}");
                        string data = sb.ToString();
                        string URL = "https://api.karvygst.com/Save/GSTR1SalesCDN";
                        string Method = "POST";
                        string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                        if (!string.IsNullOrWhiteSpace(transid))
                        {
                            err = ValidateDataKarvy("https://api.karvygst.com/GetData/SalesCDN?transid=" + transid.Trim() + "&&=&&type=invalid",
                            "GET", EMailID, Password);
                            if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                            {
                                // Each invalid note adds a line with its note number, note date
                                // and validation error.
                                foreach (DataRow row in err.Tables[0].Rows)
                                    errStr.AppendLine("Cr/Dr Note No : " + row["RevisedDCNoteNo"].ToString() + " Cr/Dr Note Date : " + row["RevisedDCNoteDate"].ToString() + " Error : " + row["validationError"].ToString());
                            }
                        }
                    }
                    else
                    {
                        // Workbook branch: every SR row is written, with no GSTIN filtering.
                        string strCon = GetFileConnectionStr();
                        if (strCon != "")
                        {
                            OleDbConnection cn = new OleDbConnection(strCon);
                            OleDbCommand cmd = new OleDbCommand();
                            cmd.CommandTimeout = 1200;
                            cmd.Connection = cn;
                            try
                            {
                                cn.Open();
                                string strSQL;
                                // Column order for the note sheet; the inserts below follow it
                                // position by position.
                                strSQL = "CREATE TABLE [Sheet1]([GSTIN/ UIN] NVarchar(15),[Customer Name] NVarchar(100),[Type] NVarchar(1),[Note/ Voucher No] NVarchar(50),"
                                    + "[Note/ Voucher Date] NVarchar(10),[Total Value] Decimal(18,2),[Reason For Note] NVarchar(50),[Reason For Others] NVarchar(10),"
                                    + "[Orginal InvNo] NVarchar(50),[Orginal InvDate] NVarchar(10),[Invoice Type] NVarchar(50),[Differential Value] Decimal(18,2),"
                                    + "[IGST rate] Decimal(18,2) ,[IGST amount] Decimal(18,2),[CGST rate] Decimal(18,2),[CGST amount] Decimal(18,2),[SGST rate] Decimal(18,2),"
                                    + "[SGST amount] Decimal(18,2),[UTGST rate] Decimal(18,2),[UTGST amount] Decimal(18,2),[Cess rate] Decimal(18,2),[Cess amount] Decimal(18,2),"
                                    + "[Process GSTIN] NVarchar(15),[Branch Code] NVarchar(10))";
                                cmd.CommandText = strSQL;
                                cmd.ExecuteNonQuery();
                                foreach (DataRow temp in Details.Tables[0].Rows)
                                {
                                    strSQL = "Insert Into [Sheet1] Values(";
                                    strSQL += "'" + SqlText(temp["GST"]) + "',";
                                    strSQL += "'" + SqlText(temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ")) + "',";
                                    strSQL += "'" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "',";
                                    strSQL += "'" + SqlText(temp["Series"].ToString() + temp["InvNo"].ToString()) + "',";
                                    strSQL += "'" + temp["EntryDate"].ToString() + "',";
                                    strSQL += "'" + temp["BillAmt"].ToString() + "',";
                                    // Reason for note is Others and reason text empty for every
                                    // row.
                                    strSQL += "'" +"Others"+ "',";
                                    strSQL += "'" + "',";
                                    // The original invoice number passes through SqlText; its date
                                    // is written as formatted by the query.
                                    strSQL += "'" + SqlText(temp["GLDREFNO"]) + "',";
                                    strSQL += "'" + temp["REFDDATE"].ToString() + "',";
                                    // Differential value and the tax figures are appended as bare
                                    // numbers.
                                    strSQL += temp["TaxableAmt"].ToString() + ",";
                                    strSQL += temp["IGSTRate"].ToString() + ",";
                                    strSQL += temp["IGSTAmt"].ToString() + ",";
                                    strSQL += temp["CGSTRate"].ToString() + ",";
                                    strSQL += temp["CGSTAmt"].ToString() + ",";
                                    strSQL += temp["TaxRate"].ToString() + ",";
                                    strSQL += temp["TaxAmt"].ToString() + ",";
                                    // UTGST and cess figures are written as 0.
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    // Process GSTIN is the company's; branch code empty.
                                    strSQL += "'" + SqlText(Company.Tables[0].Rows[0]["COGSTNO"]) + "',";
                                    strSQL += "'" + "')";
                                    cmd.CommandText = strSQL;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception excp)
                            {
                                GlobalError.ErrorHandling(100, excp, true, excp.Message, "Karvy_Upload");
                                errStr.Append(excp.Message);
                            }
                            finally
                            {
                                if (cn.State == ConnectionState.Open)
                                    cn.Close();
                            }
                        }
                    }
                }
                else
                {
                    GlobalError.Show("No Data Exist", "Upload");
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "Karvy_Upload");
                errStr.Append(exp.Message);
            }
            return errStr.ToString();
        }
        /// <summary>
        /// Upload Purchase Data
        /// </summary>
        public string UploadPurchaseFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp, bool UploadData = true)
        {
            StringBuilder errStr = new StringBuilder();
            // Purchase invoices are posted under PurchaseInvoicelist to the GSTR2 purchase invoice
            // endpoint.
            StringBuilder sb = new StringBuilder("{\"PurchaseInvoicelist\":[");
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                DataSet err = null;
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                // PI vouchers for the period.
                DataSet Details = GetBilDetails("PI", DateFrom, DateUpto, pComp, false);
                int i = 1;
                if (Details.Tables[0].Rows.Count > 0)
                {
                    if (UploadData)
                    {
                        foreach (DataRow temp in Details.Tables[0].Rows)
                        {
                            if (temp["GST"].ToString().Trim() != "" && temp["GST"].ToString().Trim().Length >= 2 && !General.IsDigit(temp["GST"].ToString().Trim().Substring(0, 2)))
                            {
                                errStr.AppendLine("Invoice No : " + temp["InvNo"].ToString() + " Invoice Date : " + temp["EntryDate"].ToString() + " Error : Invalid GSTIN Format, First Two Characers must be state code ");
                                continue;
                            }
                            // Reverse charge purchases are always kept; other rows are kept when
                            // the supplier has no GSTIN or a GSTIN different from the company's.
                            if (BrironexConvert.ToBoolean(temp["ReverseCharge"]) || string.IsNullOrWhiteSpace(temp["GST"].ToString()) || Company.Tables[0].Rows[0]["COGSTNO"].ToString() != temp["GST"].ToString())
                            {
                                // Invoice totals are recomputed over all rows of the same series
                                // and voucher number, so each line carries the whole invoice's
                                // taxable and tax totals.
                                decimal BillVal = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(TaxableAmt)","Series='"+temp["Series"]+"' and InvNo='"+temp["InvNo"]+ "'"));
                                // Two rows of one invoice with taxable 1000 and 500 and taxes 180
                                // and 90 both send TotalTaxableValue 1500 and TotalTaxITC 270.
                                decimal TaxAval = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(IGSTAmt)+Sum(CGSTAmt)+Sum(TaxAmt)","Series='" + temp["Series"] + "' and InvNo='" + temp["InvNo"] + "'"));
                                if (i > 1)
                                    sb.AppendLine(",");
                                sb.AppendLine("{");
                                sb.AppendLine("\"processgstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString() + "\",");
                                sb.AppendLine("\"branchcode\":\"\",");
                                // gstinAvailable and gstinInvoiceType depend only on whether the
                                // supplier has a GSTIN.
                                sb.AppendLine("\"gstinAvailable\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString())?"no":"yes") + "\",");
                                // The supplier GSTIN is trimmed before it is sent.
                                sb.AppendLine("\"supplierGSTIN\":\"" + temp["GST"].ToString().Trim() + "\",");
                                sb.AppendLine("\"gstinInvoiceType\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "\",");
                                sb.AppendLine("\"supplierName\":\"" + temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ").Replace("\"", "\\\"") + "\",");
                                // The supplier's reference number is preferred over the voucher
                                // number: spaces are removed and backslashes become slashes, so AB
                                // 12\C becomes AB12/C. Without a reference, series and voucher
                                // number are joined.
                                sb.AppendLine("\"InvoiceNo\":\"" + (string.IsNullOrWhiteSpace(BrironexConvert.ToString(temp["RefNo"]))?temp["Series"].ToString() + temp["InvNo"].ToString().Trim():temp["RefNo"].ToString().Replace(" ","").Trim().Replace("\\","/")) + "\",");
                                // The query formats an empty FoxPro date as two spaces, slash, two
                                // spaces, slash, four spaces; that pattern and a blank value both
                                // fall back to the entry date.
                                sb.AppendLine("\"invoiceDate\":\"" + (string.IsNullOrWhiteSpace(BrironexConvert.ToString(temp["RefDate"])) || BrironexConvert.ToString(temp["RefDate"])=="  /  /    "? temp["EntryDate"].ToString():temp["RefDate"].ToString()) + "\",");
                                sb.AppendLine("\"TotalTaxableValue\":\"" + BillVal.ToString() + "\",");
                                // Billamt reaches the BillAmt column through the case-insensitive
                                // lookup.
                                sb.AppendLine("\"TotalInvoiceValue\":\"" + temp["Billamt"].ToString() + "\",");
                                sb.AppendLine("\"TotalTaxITC\":\"" + TaxAval.ToString() + "\",");
                                // Place of supply is sent only for suppliers with a GSTIN.
                                sb.AppendLine("\"pos\":\"" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : temp["StateCode"].ToString()) + "\",");
                                sb.AppendLine("\"reverseCharge\":\"" + (GeneralClass.BrironexConvert.ToBoolean(temp["ReverseCharge"]) ? "yes" : "no") + "\",");
                                sb.AppendLine("\"supplyreverseCharge\":\"\",");
                                sb.AppendLine("\"hsnsac\":\"" + temp["HSNCODE"].ToString().Trim() + "\",");
                                sb.AppendLine("\"description\":\"Goods\",");
                                // Quantity and UQC are fixed at 1 and the description at Goods.
                                sb.AppendLine("\"quantity\":\"1\",");
                                sb.AppendLine("\"uqc\":\"1\",");
                                sb.AppendLine("\"taxablevalue\":\"" + temp["TaxableAmt"].ToString() + "\",");
                                sb.AppendLine("\"igstRate\":\"" + temp["IGSTRate"].ToString() + "\",");
                                sb.AppendLine("\"igstAmount\":\"" + temp["IGSTAmt"].ToString() + "\",");
                                sb.AppendLine("\"cgstRate\":\"" + temp["CGSTRate"].ToString() + "\",");
                                sb.AppendLine("\"cgstAmount\":\"" + temp["CGSTAmt"].ToString() + "\",");
                                sb.AppendLine("\"sgstRate\":\"" + temp["TaxRate"].ToString() + "\",");
                                sb.AppendLine("\"sgstAmount\":\"" + temp["TaxAmt"].ToString() + "\",");
                                sb.AppendLine("\"utgstRate\":\"\",");
                                sb.AppendLine("\"utgstAmount\":\"\",");
                                sb.AppendLine("\"cessRate\":\"\",");
                                sb.AppendLine("\"cessAmount\":\"\",");
                                // Every line is claimed as Input Goods with empty ITC rate fields.
                                sb.AppendLine("\"eligibilityForITC\":\"Input Goods\",");
                                sb.AppendLine("\"itcigstRate\":\"\",");
                                sb.AppendLine("\"itccgstRate\":\"\",");
                                sb.AppendLine("\"itcsgstRate\":\"\",");
                                sb.AppendLine("\"itcutgstRate\":\"\",");
                                sb.AppendLine("\"itcCessRate\":\"\"");
                                sb.AppendLine("}");
                                i++;
                            }
                        }
                        sb.AppendLine("]}");
                        string data = sb.ToString();
                        // Posts to the GSTR2 purchase invoice endpoint; the returned transaction
                        // id drives the invalid-record fetch below.
                        string URL = " https://api.karvygst.com/Save/GSTR2PurchaseInvoice";
                        string Method = "POST";
                        string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                        if (!string.IsNullOrWhiteSpace(transid))
                        {
                            err = ValidateDataKarvy("https://api.karvygst.com/GetData/PurchaseInvoice?transid=" + transid.Trim() + "&&=&&type=invalid",
                                "GET", EMailID, Password);
                            if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                            {
                                // Invalid purchase records add one line each to errStr.
                                foreach (DataRow row in err.Tables[0].Rows)
                                    errStr.AppendLine("Invoice No : " + row["invoiceNo"].ToString() + " Invoice Date : " + row["InvoiceDate"].ToString() + " Error : " + row["validationError"].ToString());
                            }
                        }
                    }
                    else
                    {
                        string strCon = GetFileConnectionStr();
                        if (strCon != "")
                        {
                            OleDbConnection cn = new OleDbConnection(strCon);
                            OleDbCommand cmd = new OleDbCommand();
                            cmd.CommandTimeout = 1200;
                            cmd.Connection = cn;
                            try
                            {
                                cn.Open();
                                string strSQL;
                                // Purchase sheet columns; the inserts below supply one value per
                                // column in this order.
                                strSQL = "CREATE TABLE [Sheet1]([Supplier GSTIN/ UIN] NVarchar(15),[Invoice Type] NVarchar(1),[Supplier Name] NVarchar(100),"
                                    + "[Invoice no] NVarchar(50),[Invoice date] NVarchar(10),[Total Taxable Value]  Decimal(18,2),[Total Invoice Value] Decimal(18,2),"
                                    + "[Total Tax Available For ITC] Decimal(18,2),[POS] NVarchar(10),[Reverse charge]  Decimal(18,2),[% Reverse Charge]  Decimal(18,2),"
                                    + "[Whether Advance Tax] NVarchar(10),[Advance Document No] NVarchar(10),[Advance Document Date] NVarchar(10),[HSN SAC] NVarchar(10),"
                                    + "[Description] NVarchar(100),[Quantity] NVarchar(10),[UQC] NVarchar(10),[Taxable value] Decimal(18,2),[IGST rate] Decimal(18,2),"
                                    + "[IGST amount] Decimal(18,2),[CGST rate] Decimal(18,2),[CGST amount] Decimal(18,2),[SGST rate] Decimal(18,2),[SGST amount] Decimal(18,2),"
                                    + "[UTGST rate] Decimal(18,2),[UTGST amount] Decimal(18,2),[Cess rate] Decimal(18,2),[Cess amount] Decimal(18,2),"
                                    + "[Eligibility For ITC] NVarchar(10),[Total IGST available as ITC] Decimal(18,2),[Total CGST available as ITC] Decimal(18,2),"
                                    + "[Total SGST available as ITC] Decimal(18,2),[Total UTGST available as ITC] Decimal(18,2),[Total Cess available as ITC] Decimal(18,2),"
                                    + "[Process GSTIN] NVarchar(15),[Branch Code] NVarchar(10))";
                                cmd.CommandText = strSQL;
                                cmd.ExecuteNonQuery();
                                foreach (DataRow temp in Details.Tables[0].Rows)
                                {
                                    strSQL = "Insert Into [Sheet1] Values(";
                                    strSQL += "'" + SqlText(temp["GST"]) + "',";
                                    strSQL += "'" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "',";
                                    strSQL += "'" + SqlText(temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ")) + "',";
                                    // The invoice number follows the same reference-or-voucher
                                    // rule as the JSON branch, then SqlText.
                                    strSQL += "'" + SqlText(string.IsNullOrWhiteSpace(BrironexConvert.ToString(temp["RefNo"])) ? temp["Series"].ToString() + temp["InvNo"].ToString().Trim() : temp["RefNo"].ToString().Replace(" ", "").Trim().Replace(@"\", "/")) + "',";
                                    strSQL += "'" + (string.IsNullOrWhiteSpace(BrironexConvert.ToString(temp["RefDate"])) || BrironexConvert.ToString(temp["RefDate"]) == "  /  /    " ? temp["EntryDate"].ToString() : temp["RefDate"].ToString()) + "',";
                              
                                    // Total taxable value and total tax for ITC are written as 0
                                    // here; the per-invoice Compute totals exist only in the JSON
                                    // branch.
                                    strSQL += "'" + "0" + "',";
                                    strSQL += "'" + temp["BillAmt"].ToString() + "',";
                                    strSQL += "'" + "0" + "',";
                                    strSQL += "'" + SqlText(temp["StateCode"]) + "',";
                                    strSQL += "'" + (GeneralClass.BrironexConvert.ToBoolean(temp["ReverseCharge"]) ? "yes" : "no") + "',";
                                    strSQL += "'" + "0" + "',";
                               
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "',";

                                    // HSN code, an empty description, and quantity and UQC of 1.
                                    strSQL += "'" + SqlText(temp["HSNCODE"]) + "',";
                                    strSQL += "'" + "',";
                                    strSQL += "'" + "1" + "',";
                                    strSQL += "'" + "1" + "',";

                                    // Taxable value and tax figures are appended bare, in the same
                                    // SGST mapping as the JSON.
                                    strSQL += temp["TaxableAmt"].ToString() + ",";
                                    strSQL += temp["IGSTRate"].ToString() + ",";
                                    strSQL += temp["IGSTAmt"].ToString() + ",";
                                    strSQL += temp["CGSTRate"].ToString() + ",";
                                    strSQL += temp["CGSTAmt"].ToString() + ",";
                                    strSQL += temp["TaxRate"].ToString() + ",";
                                    strSQL += temp["TaxAmt"].ToString() + ",";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    // Eligibility for ITC is empty and the five ITC totals are 0.
                                    strSQL += "'" + "',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    // Process GSTIN from the company row; empty branch code.
                                    strSQL += "'" + SqlText(Company.Tables[0].Rows[0]["COGSTNO"]) + "',";
                                    strSQL += "'" + "')";
                                    cmd.CommandText = strSQL;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception excp)
                            {
                                GlobalError.ErrorHandling(100, excp, true, excp.Message, "Karvy_Upload");
                                errStr.Append(excp.Message);
                            }
                            finally
                            {
                                if (cn.State == ConnectionState.Open)
                                    cn.Close();
                            }
                        }
                    }
                }
                else
                {
                    GlobalError.Show("No Data Exist", "Upload");
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "Karvy_Upload");
                errStr.Append(exp.Message);
            }
            return errStr.ToString();
        }
        /// <summary>
        /// Posts the period's PR vouchers to the Karvy GSTR2 purchase note endpoint, or writes them
        /// to a new Excel sheet when UploadData is false, and returns the collected error text.
        /// Follows UploadSalesCrNoteFox except for the tax-for-ITC total, the eligibility fields,
        /// the reason text Purchase Return and slashes replacing backslashes in original invoice
        /// numbers.
        /// </summary>
        public string UploadPurCrNoteFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp, bool UploadData = true)
        {
            StringBuilder errStr = new StringBuilder();
            StringBuilder sb = new StringBuilder("{\"PurchaseCDNlist\":[");
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                DataSet err = null;
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                // PR vouchers, amounts unsigned.
                DataSet Details = GetBilDetails("PR", DateFrom, DateUpto, pComp, false);
                int i = 1;
                if (Details.Tables[0].Rows.Count > 0)
                {
                    if (UploadData)
                    {
                        foreach (DataRow temp in Details.Tables[0].Rows)
                        {
                            if (temp["GST"].ToString().Trim() != "" && temp["GST"].ToString().Trim().Length >= 2 && !General.IsDigit(temp["GST"].ToString().Trim().Substring(0, 2)))
                            {
                                errStr.AppendLine("Invoice No : " + temp["InvNo"].ToString() + " Invoice Date : " + temp["EntryDate"].ToString() + " Error : Invalid GSTIN Format, First Two Characers must be state code ");
                                continue;
                            }
                            // No filter on the company's own GSTIN; only malformed GSTINs are
                            // dropped.
                            if (i > 1)
                                sb.AppendLine(",");
                            sb.AppendLine("{");
                            sb.AppendLine("\"processgstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString() + "\",");
                            sb.AppendLine("\"branchcode\":\"\",");
                            sb.AppendLine("\"GSTIN\":\"" + temp["GST"].ToString() + "\",");
                            // Same Credit/Debit rule as sales notes: positive taxable amount is
                            // Credit, zero or negative Debit.
                            if(System.Convert.ToDecimal(temp["TaxableAmt"] ) >0)
                                sb.AppendLine("\"Typeofnote\":\"Credit\",");
                            else
                                sb.AppendLine("\"Typeofnote\":\"Debit\",");
                            sb.AppendLine("\"Name\":\"" + temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ").Replace("\"", "\\\"") + "\",");
                            sb.AppendLine("\"RevisedDCNoteNo\":\"" + temp["Series"].ToString() + temp["InvNo"].ToString() + "\",");
                            sb.AppendLine("\"RevisedDCNoteDate\":\"" + temp["EntryDate"].ToString() + "\",");
                            sb.AppendLine("\"TotalDiffValue\":\"" + temp["BillAmt"].ToString() + "\",");
                            // Tax for ITC is the row's IGST, CGST and SGST amounts added: 0 + 45 +
                            // 45 gives 90.
                            sb.AppendLine("\"Total_Tax_ITC\":\"" + (GeneralClass.BrironexConvert.ToDecimal(temp["IGSTAmt"])+ GeneralClass.BrironexConvert.ToDecimal(temp["CGSTAmt"])+ GeneralClass.BrironexConvert.ToDecimal(temp["TaxAmt"])).ToString() + "\",");
                            sb.AppendLine("\"ReasonForNote\":\"Others\",");
                            // Reason Others with the text Purchase Return for every note.
                            sb.AppendLine("\"ReasonForNoteText\":\"Purchase Return\",");
                            // Backslashes in the original invoice number become slashes, as with
                            // purchase invoice references.
                            sb.AppendLine("\"OrginalInvNo\":\"" + temp["GLDREFNO"].ToString().Replace("\\", "/") + "\",");
                            sb.AppendLine("\"OrginalInvDate\":\"" + temp["REFDDATE"].ToString() + "\",");
                            sb.AppendLine("\"DiffValue\":\"" + temp["TaxableAmt"].ToString() + "\",");
                            sb.AppendLine("\"IGSTRate\":\"" + temp["IGSTRate"].ToString() + "\",");
                            sb.AppendLine("\"IGSTAmount\":\"" + temp["IGSTAmt"].ToString() + "\",");
                            sb.AppendLine("\"CGSTRate\":\"" + temp["CGSTRate"].ToString() + "\",");
                            sb.AppendLine("\"CGSTAmount\":\"" + temp["CGSTAmt"].ToString() + "\",");
                            sb.AppendLine("\"SGSTRate\":\"" + temp["TaxRate"].ToString() + "\",");
                            sb.AppendLine("\"SGSTAmount\":\"" + temp["TaxAmt"].ToString() + "\",");
                            sb.AppendLine("\"UTGSTRate\":\"\",");
                            sb.AppendLine("\"UTGSTAmount\":\"\",");
                            sb.AppendLine("\"CessRate\":\"\",");
                            sb.AppendLine("\"CessAmount\":\"\",");
                            // Every note claims Input Goods with empty ITC totals.
                            sb.AppendLine("\"eligibilityForITC\":\"Input Goods\",");
                            sb.AppendLine("\"ITCTotalIGST\":\"\",");
                            sb.AppendLine("\"ITCTotalCGST\":\"\",");
                            sb.AppendLine("\"ITCTotalSGST\":\"\",");
                            sb.AppendLine("\"ITCTotalUTGST\":\"\",");
                            sb.AppendLine("\"ITCTotalCess\":\"\"");
                            sb.AppendLine("}");
                            i++;
                        }
                        sb.AppendLine("]}");
                        string data = sb.ToString();
                        string URL = "https://api.karvygst.com/Save/GSTR2PurchaseCDN";
                        string Method = "POST";
                        string transid = UploadDataKarvy(data, URL, Method, EMailID, Password);
                        if (!string.IsNullOrWhiteSpace(transid))
                        {
                            err = ValidateDataKarvy("https://api.karvygst.com/GetData/PurchaseCDN?transid=" + transid + "&type=invalid",
                                "GET", EMailID, Password);
                            if (err != null && err.Tables.Count > 0 && err.Tables[0].Rows.Count > 0)
                            {
                                // Each invalid note adds its number, date and validation error to
                                // the returned text.
                                foreach (DataRow row in err.Tables[0].Rows)
                                    errStr.AppendLine("Cr/Dr Note No : " + row["RevisedDCNoteNo"].ToString() + " Cr/Dr Note Date : " + row["RevisedDCNoteDate"].ToString() + " Error : " + row["validationError"].ToString());
                            }
                        }
                    }
                    else
                    {
                        string strCon = GetFileConnectionStr();
                        if (strCon != "")
                        {
                            OleDbConnection cn = new OleDbConnection(strCon);
                            OleDbCommand cmd = new OleDbCommand();
                            cmd.CommandTimeout = 1200;
                            cmd.Connection = cn;
                            try
                            {
                                cn.Open();
                                string strSQL;
                                // Purchase note sheet columns; positional inserts below must match
                                // this order.
                                strSQL = "CREATE TABLE [Sheet1]([Supplier GSTIN/ UIN] NVarchar(15),[Supplier Name] NVarchar(100),[Type] NVarchar(1),"
                                    + "[Note/ Voucher No] NVarchar(50),[Note/ Voucher Date] NVarchar(10),[Total Value]  Decimal(18,2),[Total Tax available at ITC] Decimal(18,2),"
                                    + "[Reason For Note] NVarchar(50),[Reason For Others] NVarchar(10),[Orginal InvNo] NVarchar(50),[Orginal InvDate] NVarchar(10),"
                                    + "[Differential Value] Decimal(18,2),[IGST rate] Decimal(18,2),[IGST amount] Decimal(18,2),[CGST rate] Decimal(18,2),"
                                    + "[CGST amount] Decimal(18,2),[SGST rate] Decimal(18,2),[SGST amount] Decimal(18,2),[UTGST rate] Decimal(18,2),[UTGST amount] Decimal(18,2),"
                                    + "[Cess rate] Decimal(18,2),[Cess amount] Decimal(18,2),[Eligibility For ITC] NVarchar(10),[Total Tax available as ITC IGST Amount] Decimal(18,2),"
                                    + "[Total Tax available as ITC CGST Amount] Decimal(18,2),[Total Tax available as ITC SGST Amount] Decimal(18,2),"
                                    + "[Total Tax available as ITC UTGST Amount] Decimal(18,2),[Total Tax available as ITC Cess Amount] Decimal(18,2),"
                                    + "[Process GSTIN] NVarchar(15),[Branch Code] NVarchar(10))";
                                cmd.CommandText = strSQL;
                                cmd.ExecuteNonQuery();
                                foreach (DataRow temp in Details.Tables[0].Rows)
                                {
                                    strSQL = "Insert Into [Sheet1] Values(";
                                    strSQL += "'" + SqlText(temp["GST"]) + "',";
                                    strSQL += "'" + SqlText(temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ")) + "',";
                                    strSQL += "'" + (string.IsNullOrWhiteSpace(temp["GST"].ToString()) ? "" : "R") + "',";
                                    strSQL += "'" + SqlText(temp["Series"].ToString() + temp["InvNo"].ToString()) + "',";
                                    strSQL += "'" + temp["EntryDate"].ToString() + "',";
                                    strSQL += "'" + temp["BillAmt"].ToString() + "',";
                                    // Total tax available for ITC is written as 0 in the sheet.
                                    strSQL += "'" + "0" + "',";
                                    strSQL += "'" + "Others" + "',";
                                    strSQL += "'" + "',";
                                    // Original invoice number with backslashes turned into
                                    // slashes, then quoted by SqlText.
                                    strSQL += "'" + SqlText(temp["GLDREFNO"].ToString().Replace("\\", "/")) + "',";
                                    strSQL += "'" + temp["REFDDATE"].ToString() + "',";
                                    strSQL += temp["TaxableAmt"].ToString() + ",";
                                    strSQL += temp["IGSTRate"].ToString() + ",";
                                    strSQL += temp["IGSTAmt"].ToString() + ",";
                                    strSQL += temp["CGSTRate"].ToString() + ",";
                                    strSQL += temp["CGSTAmt"].ToString() + ",";
                                    strSQL += temp["TaxRate"].ToString() + ",";
                                    strSQL += temp["TaxAmt"].ToString() + ",";
                                    // UTGST and cess figures are 0; eligibility empty; the five
                                    // ITC totals 0.
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'" + "',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'0',";
                                    strSQL += "'" + SqlText(Company.Tables[0].Rows[0]["COGSTNO"]) + "',";
                                    strSQL += "'" + "')";
                                    cmd.CommandText = strSQL;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception excp)
                            {
                                GlobalError.ErrorHandling(100, excp, true, excp.Message, "Karvy_Upload");
                                errStr.Append(excp.Message);
                            }
                            finally
                            {
                                if (cn.State == ConnectionState.Open)
                                    cn.Close();
                            }
                        }
                    }
                }
                else
                {
                    GlobalError.Show("No Data Exist", "Upload");
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "Karvy_Upload");
                errStr.Append(exp.Message);
            }
            return errStr.ToString();
        }
        #endregion

        /// <summary>
        /// Appends the period's SI rows to an existing b2b sheet of a workbook picked through the
        /// save dialog, one sheet row per query row with no grouping. Columns are addressed as F1
        /// to F11, the default names the Excel provider gives when the first row is not read as
        /// headings, as in the HDR=No connection GetFileConnectionStr builds for names not ending
        /// in .xls.
        /// </summary>
        public void GenerateExcelR1Fox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string pComp)
        {
            // The split and the queries run outside the try, so a path without a backslash or a
            // failing query reaches the caller as an exception.
            int index = ExecutableDir.LastIndexOf(@"\");
           
            GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
            DataSet Details = GetBilDetails("SI", DateFrom, DateUpto, pComp, false);
            // An empty string from a cancelled dialog skips writing altogether.
            string strCon = GetFileConnectionStr();
            if (strCon != "")
            {
                OleDbConnection cn = new OleDbConnection(strCon);
                OleDbCommand cmd = new OleDbCommand();
                cmd.CommandTimeout = 1200;
                cmd.Connection = cn;
                try
                {
                    cn.Open();
                    string strSQL;
                    foreach (DataRow temp in Details.Tables[0].Rows)
                    {
                        // Insert Into the b2b$ sheet adds rows after those already there.
                        strSQL = "Insert Into [b2b$](F1,F2,F3,F4,F5,F6,F7,F8,F9,F10,F11) Values(";
                        strSQL += "'" + SqlText(temp["GST"]) + "',";
                        strSQL += "'" + SqlText(temp["Series"].ToString() + temp["InvNo"].ToString()) + "',";
                        strSQL += "'" + temp["EntryDate"].ToString() + "',";
                        strSQL += "'" + temp["BillAmt"].ToString() + "',";
                        strSQL += "'" + SqlText(temp["StateCode"]) + "',";
                        // Reverse charge N, type Regular and an empty e-commerce GSTIN are fixed.
                        strSQL += "'" + "N" + "',";
                        strSQL += "'" + "Regular" + "',";
                        strSQL += "'" + "',";
                        // The rate written is IGST plus CGST plus the TaxRate column: 0 + 9 + 9
                        // gives 18.
                        strSQL += (BrironexConvert.ToDecimal(temp["IGSTRate"]) + BrironexConvert.ToDecimal(temp["CGSTRate"]) + BrironexConvert.ToDecimal(temp["TaxRate"])) + ",";
                        strSQL += temp["TaxableAmt"].ToString() + ",";
                        // Cess is written as 0.
                        strSQL += "'0')";
                        cmd.CommandText = strSQL;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception excp)
                {
                    // Errors are logged but not returned; rows inserted before the failure stay in
                    // the workbook.
                    GlobalError.ErrorHandling(100, excp, true, excp.Message, "Karvy_Upload");
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        #region GST 3B FOx
        /// <summary>
        /// Builds one GSTR-3B request for the company and the month of DateFrom, posts it to the
        /// Karvy 3B endpoint and returns an empty string on success, or the service's error code
        /// and message, or an exception's message.
        /// </summary>
        public string UploadGSTR3BFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp)
        {
            // Never changes, so the request always carries InvoiceNo 0.
            long transid = 0;
            decimal totalb2btaxval = 0;
            decimal totalb2biamt = 0;
            decimal totalb2bcamt = 0;
            decimal totalb2bsamt = 0;
            decimal totalb2bcsamt = 0;
            // These zero-rated, reverse charge, nil-rated and non-GST figures are never assigned
            // after this, so they are sent as 0.
            decimal b2czero = 0;
            decimal b2cziamt = 0;
            decimal b2czcsamt = 0;
            decimal nongstsup = 0;
            decimal b2brevcharge = 0;
            decimal b2brciamt = 0;
            decimal b2brccamt = 0;
            decimal b2brcsamt = 0;
            decimal b2brccsamt = 0;
            decimal nilexmp = 0;
            string message = "";
            // The body is a JSON array holding one object, which holds the request list.
            StringBuilder sb = new StringBuilder("[");
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                DataSet Details = new DataSet();
                string[] fields = new string[] { "TrnType", "FromDate", "ToDate", "TaxTypeStr", "TinFlag", "pComp", "InclCrDrData" };
                // The transaction type string SI/PI/SR/PR and InclCrDrData false go to
                // uspGetBillDetails; only SI rows are summed below.
                object[] values = new object[] { "SI/PI/SR/PR", DateFrom, DateUpto, "", "", pComp, false };
                SystemClass.GlobalConnection.GetDataSet(Details, "uspGetBillDetails", fields, values);
                // B2B outward totals take only SI rows whose tax code is one of the listed SG and
                // IG codes. The other figures in the request stay at their zero initial values,
                // and the inter-state supply lists stay empty.
                totalb2btaxval = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(TaxableAmt)", "TranDesc='SI' And TaxCode In ('SG1','SG2','SG3','SG4','IG1','IG2','IG3','IG4')"));
                totalb2biamt = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(IGSTAMT)", "TranDesc='SI' And TaxCode In ('SG1','SG2','SG3','SG4','IG1','IG2','IG3','IG4')"));
                totalb2bcamt = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(CGSTAMT)", "TranDesc='SI' And TaxCode In ('SG1','SG2','SG3','SG4','IG1','IG2','IG3','IG4')"));
                totalb2bsamt = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(TaxAmt)", "TranDesc='SI' And TaxCode In ('SG1','SG2','SG3','SG4','IG1','IG2','IG3','IG4')"));
                totalb2bcsamt = BrironexConvert.ToDecimal(Details.Tables[0].Compute("Sum(AdScAmt)", "TranDesc='SI' And TaxCode In ('SG1','SG2','SG3','SG4','IG1','IG2','IG3','IG4')"));
                sb.AppendLine("{");
                sb.AppendLine("\"gstr3bRequestList\": [" );           
                sb.AppendLine("{");
                sb.AppendLine("\"gstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString()  + "\",");
                // ret_period is the two-digit month of DateFrom followed by its four-digit year,
                // so month 7 gives 07 and then the year; DateUpto only bounds the query.
                sb.AppendLine("\"ret_period\":\"" + DateFrom.Month.ToString().PadLeft(2, '0') + DateFrom.Year.ToString() + "\",");
                // Company name and GSTIN are placed into the JSON without escaping.
                sb.AppendLine("\"cust_name\":\"" + Company.Tables[0].Rows[0]["CONAME"].ToString() + "\",");
                sb.AppendLine("\"InvoiceNo\":\"" + transid.ToString() + "\",");
                sb.AppendLine("\"sup_details\": {");
                sb.AppendLine("\"osup_det\": {");
                // Amounts go in as bare JSON numbers through decimal.ToString in the current
                // culture.
                sb.AppendLine("\"txval\":" + totalb2btaxval.ToString() + ",");
                sb.AppendLine("\"iamt\":" + totalb2biamt.ToString() + ",");
                sb.AppendLine("\"camt\":" + totalb2bcamt.ToString() + ",");
                sb.AppendLine("\"samt\":" + totalb2bsamt.ToString() + ",");
                sb.AppendLine("\"csamt\":" + totalb2bcsamt.ToString());
                sb.AppendLine("},");
                sb.AppendLine("\"osup_zero\": {");
                sb.AppendLine("\"txval\":" + b2czero.ToString()  + ",");
                sb.AppendLine("\"iamt\":" + b2cziamt.ToString()  + ",");
                sb.AppendLine("\"csamt\":" + b2czcsamt.ToString());
                sb.AppendLine("  },");
                sb.AppendLine("\"osup_nil_exmp\": { \"txval\":" + nilexmp.ToString() + " },");
                sb.AppendLine("\"isup_rev\":{");
                sb.AppendLine("\"txval\":" + b2brevcharge.ToString()  + ",");
                sb.AppendLine("\"iamt\":" + b2brciamt.ToString()+ ",");
                sb.AppendLine("\"camt\":" + b2brccamt.ToString()+ ",");
                sb.AppendLine("\"samt\":" + b2brcsamt.ToString()+ ",");
                sb.AppendLine("\"csamt\":" + b2brccsamt.ToString());
                sb.AppendLine(" },");
                sb.AppendLine("\"osup_nongst\": {\"txval\":" + nongstsup.ToString() + " }");
                sb.AppendLine(" },");
                // Inter-state supplies to unregistered, composition and UIN holders are sent as
                // empty lists.
                sb.AppendLine("\"inter_sup\": {");
                sb.AppendLine("\"unreg_details\": [");
                sb.AppendLine("],");
                sb.AppendLine("\"comp_details\": [");
                sb.AppendLine("  ],");
                sb.AppendLine("\"uin_details\": [");
                sb.AppendLine("]");
                sb.AppendLine("},");
                // ITC available, reversed, net and ineligible are all sent as zero.
                sb.AppendLine("\"itc_elg\": {");
                sb.AppendLine("\"itc_avl\": [" );
                sb.AppendLine("{" );
                sb.AppendLine("\"type\":\"ISRC\",");
                sb.AppendLine("\"iamt\": 0,");
                sb.AppendLine("\"camt\": 0,");
                sb.AppendLine("\"samt\":0,");
                sb.AppendLine("\"csamt\": 0");
                sb.AppendLine("}");
                sb.AppendLine(" ],");
                sb.AppendLine("\"itc_rev\": [");
                sb.AppendLine(" {");
                sb.AppendLine("\"type\":\"ISRC\",");
                sb.AppendLine("\"iamt\":0,");
                sb.AppendLine("\"camt\":0,");
                sb.AppendLine("\"samt\":0,");
                sb.AppendLine("\"csamt\":0");
                sb.AppendLine("}");
                sb.AppendLine(" ],");
                sb.AppendLine("\"itc_net\":{");
                sb.AppendLine("\"iamt\":0,");
                sb.AppendLine("\"camt\":0,");
                sb.AppendLine("\"samt\":0,");
                sb.AppendLine("\"csamt\":0");
                sb.AppendLine("},");
                sb.AppendLine("\"itc_inelg\": [");
                sb.AppendLine("{");
                sb.AppendLine("\"type\":\"ISRC\",");
                sb.AppendLine("\"iamt\":0,");
                sb.AppendLine("\"camt\":0,");
                sb.AppendLine("\"samt\":0,");
                sb.AppendLine("\"csamt\":0");
                sb.AppendLine("}");
                sb.AppendLine("  ]");
                sb.AppendLine(" },");
                // Inward supplies and interest and late fee figures are also fixed at zero.
                sb.AppendLine("\"inward_sup\": {");
                sb.AppendLine("\"isup_details\":[");
                sb.AppendLine(" {");
                sb.AppendLine("\"type\":\"GST\",");
                sb.AppendLine("\"inter\":0,");
                sb.AppendLine("\"intra\":0");
                sb.AppendLine(" }");
                sb.AppendLine("  ]" );
                sb.AppendLine(" },");
                sb.AppendLine("\"intr_ltfee\": {");
                sb.AppendLine("\"intr_details\":{" );
                sb.AppendLine("\"iamt\":0,");
                sb.AppendLine("\"camt\":0,");
                sb.AppendLine("\"samt\":0,");
                sb.AppendLine("\"csamt\":0");
                sb.AppendLine(" }");
                sb.AppendLine(" }");
                sb.AppendLine("}");
                sb.AppendLine(" ]");
                sb.AppendLine("}]");
                string data = sb.ToString();
                // Separate host and path from the GSTR1/GSTR2 uploads; headers are set here rather
                // than through UploadDataKarvy.
                string URL = "https://api2.karvygst.com/WebAPI/GSTR3BInvoice/GSTR3B";
                string clientid = "<karvy-client-id>";
                string clientsecret = "<karvy-client-secret>";
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpWebRequest.Accept = "application/json";
                httpWebRequest.ContentType = "application/json";
                // Authentication travels in headers: client id and secret, the user's email and
                // password, and an aspid value.
                httpWebRequest.Headers.Add("clientid", clientid);
                httpWebRequest.Headers.Add("clientsecret", clientsecret);
                httpWebRequest.Headers.Add("emailid", EMailID);
                httpWebRequest.Headers.Add("password", Password);
                httpWebRequest.Headers.Add("aspid", "<karvy-asp-id>");
                httpWebRequest.Method = "POST";
                // The body is written as UTF-8 bytes and the stream closed before the response is
                // requested.
                using (var streamWriter = httpWebRequest.GetRequestStream())
                {
                    byte[] byte1 = System.Text.Encoding.UTF8.GetBytes(data);
                    streamWriter.Write(byte1, 0, byte1.Length);
                    streamWriter.Flush();
                }
                // Status "0" in the response returns the server's error, as an exception returns
                // its message.
                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                using (StreamReader strmr = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // The reply is parsed as a KarvyResponse.
                    var result = strmr.ReadToEnd();
                    KarvyResponse Rslt = JsonConvert.DeserializeObject<KarvyResponse>(result);
                    if (Rslt.status_cd == "0")
                        message = Rslt.error_cd + " " + Rslt.message;
                }
            }
            catch (Exception exp)
            {
                // Failures are logged under the GST3BKarvy_Upload tag and their message returned.
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GST3BKarvy_Upload");
                message = exp.Message;
            }
            return message;
        }
        #endregion

        #region CSV Generation Foxpro
        /// <summary>
        /// Offline-file variant of GenerateCSVR1 built from the FoxPro tables: b2b, b2cl and the
        /// credit note files get one line per voucher and tax line with no merging, b2cs still
        /// totals by state and rate net of credit notes, and the HSN summary sums real quantities.
        /// Cancelling the folder dialog does nothing; errors are logged and the method returns
        /// normally.
        /// </summary>
        public void GenerateCSVR1Fox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string pComp)
        {
            #region GenerateCSVR1
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            if (DialogResult.OK == folderDialog.ShowDialog())
            {
                string sDirectory = folderDialog.SelectedPath;
                StringBuilder b2b = new StringBuilder();
                StringBuilder b2cl = new StringBuilder();
                StringBuilder b2cs = new StringBuilder();
                StringBuilder cdnr = new StringBuilder();
                StringBuilder cdnur = new StringBuilder();
                StringBuilder hsn = new StringBuilder();
                // GetBillDetailsTaxWise leaves HSN codes out of the grouping, so each row is one
                // voucher and tax line.
                DataSet Details = GetBillDetailsTaxWise("SI", DateFrom, DateUpto, pComp, false);
                DataTable b2cst = new DataTable();
                b2cst.Columns.Add("StateCode", typeof(string));
                b2cst.Columns.Add("StateName", typeof(string));
                b2cst.Columns.Add("TaxRate", typeof(decimal));
                b2cst.Columns.Add("TaxableAmt", typeof(decimal));
                try
                {
                    #region CSV Write
                    b2b.AppendLine("GSTIN/UIN of Recipient,Invoice Number,Invoice date,Invoice Value,Place Of Supply,Reverse Charge,Invoice Type,E-Commerce GSTIN,Rate,Taxable Value,Cess Amount,");
                    b2cl.AppendLine("Invoice Number, Invoice date,Invoice Value, Place Of Supply, Rate, Taxable Value,Cess Amount, E-Commerce GSTIN,");
                    string date;
                    foreach (DataRow temp1 in Details.Tables[0].Rows)
                    {
                        // EntryDate from the query is dd/MM/yyyy text, reshaped to dd-MMM-yyyy by
                        // the same fixed-year month lookup used in GenerateCSVR1.
                        date = temp1["EntryDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["EntryDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["EntryDate"].ToString().Substring(6, 4);
                        // The combined rate here is IGST plus CGST plus the TaxRate column; the
                        // query has no UTGST rate.
                        if (!string.IsNullOrWhiteSpace(temp1["GST"].ToString()) && (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])) > 0)
                        {
                            // Lines are written straight to the CSV, so an invoice with two tax
                            // rates gives two b2b lines with the same invoice value.
                            b2b.AppendLine(temp1["GST"].ToString() + "," + temp1["Series"].ToString() + temp1["InvNo"].ToString() + "," + date + "," + temp1["BillAmt"].ToString() + "," + temp1["StateCode"].ToString() + "-" + temp1["StateName"].ToString() + ",N,Regular,," + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])).ToString() + "," + temp1["TaxableAmt"].ToString() + ",,");
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GST"].ToString()) && GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["BillAmt"]) > 250000)
                        {
                            // b2cl writes the IGST rate alone as the rate, with empty cess and
                            // e-commerce fields.
                            b2cl.AppendLine(temp1["Series"].ToString() + temp1["InvNo"].ToString() + "," + date + "," + temp1["BillAmt"].ToString() + "," + temp1["StateCode"].ToString() + "-" + temp1["StateName"].ToString() + "," + temp1["IGSTRate"].ToString() + "," + temp1["TaxableAmt"].ToString() + ",,,");
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GST"].ToString()))
                        {
                            // Unlike GenerateCSVR1, the second half of the b2cs test checks the
                            // TaxRate column rather than CGST.
                            if ((GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["BillAmt"]) <= 250000) || GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"]) > 0)
                            {
                                // Grouped by state code and combined rate, as in GenerateCSVR1.
                                DataRow[] rows = b2cst.Select("StateCode='" + temp1["StateCode"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])));
                                if (rows.Length > 0)
                                {
                                    rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]);
                                }
                                else
                                {
                                    DataRow temp = b2cst.NewRow();
                                    temp["StateCode"] = temp1["StateCode"];
                                    temp["StateName"] = temp1["StateName"];
                                    temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"]);
                                    temp["TaxableAmt"] = temp1["TaxableAmt"];
                                    b2cst.Rows.Add(temp);
                                }
                            }
                        }
                    }
                    // SR vouchers for the same period feed cdnr, cdnur and the b2cs subtractions.
                    DataSet CrNote = GetBillDetailsTaxWise("SR", DateFrom, DateUpto, pComp, false);
                    cdnr.AppendLine("GSTIN / UIN of Recipient, Invoice/ Advance Receipt Number, Invoice/ Advance Receipt date, Note/ Refund Voucher Number, Note/ Refund Voucher date, Document Type,Reason For Issuing document, Place Of Supply, Note/ Refund Voucher Value, Rate, Taxable Value,Cess Amount, Pre GST");
                    cdnur.AppendLine(" UR Type, Note/ Refund Voucher Number, Note/ Refund Voucher date, Document Type,Invoice / Advance Receipt Number, Invoice/ Advance Receipt date, Reason For Issuing document,Place Of Supply,Note / Refund Voucher Value, Rate, Taxable Value,Cess Amount, Pre GST");
                    foreach (DataRow temp1 in CrNote.Tables[0].Rows)
                    {
                        // date here is the note's own entry date; revdate below is the original
                        // invoice's date from RefDDate.
                        date = temp1["EntryDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["EntryDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["EntryDate"].ToString().Substring(6, 4);
                        string revdate = temp1["RefDDate"].ToString().Substring(0, 2) + "-" + GeneralClass.BrironexConvert.ToDateTime("2017/" + temp1["RefDDate"].ToString().Substring(3, 2) + "/01").ToString("MMM") +
                            "-" + temp1["RefDDate"].ToString().Substring(6, 4);
                        if (!string.IsNullOrWhiteSpace(temp1["GST"].ToString()) && (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])) > 0)
                        {
                            // Columns: GSTIN, original invoice number and date, note number and
                            // date, type C, reason 01-Sales Return, place of supply, BillAmt as
                            // note value, combined rate, taxable value, empty cess, Pre GST N.
                            cdnr.AppendLine(temp1["GST"].ToString() + "," + temp1["GLDREFNO"].ToString() + "," + revdate + "," + temp1["Series"].ToString() + temp1["InvNo"].ToString() + "," + date + ",C,01-Sales Return," + temp1["StateCode"].ToString() + "-" + temp1["StateName"].ToString() + "," + temp1["BillAmt"].ToString() + "," + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])).ToString() + "," + temp1["TaxableAmt"].ToString() + ",,N");
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GST"].ToString()) && GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["BillAmt"]) > 250000)
                        {
                            // UR Type B2CL, then note number and date before the original
                            // invoice's number and date.
                            cdnur.AppendLine("B2CL," + temp1["Series"].ToString() + temp1["InvNo"].ToString() + "," + date + ",C," + temp1["GLDREFNO"].ToString() + "," + revdate + ",01-Sales Return," + temp1["StateCode"].ToString() + "-" + temp1["StateName"].ToString() + "," + temp1["BillAmt"].ToString() + "," + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])).ToString() + "," + temp1["TaxableAmt"].ToString() + ",,N");
                        }
                        else if (string.IsNullOrWhiteSpace(temp1["GST"].ToString()))
                        {
                            if ((GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) > 0 && GeneralClass.BrironexConvert.ToDecimal(temp1["BillAmt"]) <= 250000) || GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"]) > 0)
                            {
                                DataRow[] rows = b2cst.Select("StateCode='" + temp1["StateCode"] + "' And TaxRate=" + (GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"])));
                                if (rows.Length > 0)
                                {
                                    // A note subtracts its taxable amount from the matching b2cs
                                    // group, as in GenerateCSVR1.
                                    rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) - GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]);
                                }
                                else
                                {
                                    DataRow temp = b2cst.NewRow();
                                    temp["StateCode"] = temp1["StateCode"];
                                    temp["StateName"] = temp1["StateName"];
                                    temp["TaxRate"] = GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTRate"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxRate"]);
                                    // With no matching group the note opens one with a negative
                                    // amount.
                                    temp["TaxableAmt"] = -1 * GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]);
                                    b2cst.Rows.Add(temp);
                                }
                            }
                        }
                    }
                    // Written after the note loop, so b2cs totals are net of returns.
                    b2cs.AppendLine("Type,Place Of Supply,Rate,Taxable Value, Cess Amount,E - Commerce GSTIN,");
                    foreach (DataRow temp in b2cst.Rows)
                    {
                        b2cs.AppendLine("OE," + temp["StateCode"].ToString() + "-" + temp["StateName"].ToString() + "," + temp["TaxRate"].ToString() + "," + temp["TaxableAmt"].ToString() + ",,,");
                    }
                    // Details is replaced by the HSN-level query, which also carries Qty, for the
                    // summary below.
                    Details = GetBilDetails("SI", DateFrom, DateUpto, pComp, false);
                    DataTable hsnt = new DataTable();
                    hsnt.Columns.Add("HSNCODE", typeof(string));
                    hsnt.Columns.Add("TotalQty", typeof(decimal));
                    hsnt.Columns.Add("TotalValue", typeof(decimal));
                    hsnt.Columns.Add("TaxableAmt", typeof(decimal));
                    hsnt.Columns.Add("CGSTAmt", typeof(decimal));
                    hsnt.Columns.Add("SGSTAmt", typeof(decimal));
                    hsnt.Columns.Add("IGSTAmt", typeof(decimal));
                    foreach (DataRow temp1 in Details.Tables[0].Rows)
                    {
                        // Groups by the HSNCODE text as it stands.
                        DataRow[] rows = hsnt.Select("HSNCODE='" + temp1["HSNCODE"] + "'");
                        if (rows.Length > 0)
                        {
                            // Unlike GenerateCSVR1, real quantities from the Qty column are
                            // totaled.
                            rows[0]["TotalQty"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TotalQty"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["Qty"]);
                            // Total value adds taxable value, the TaxRate column's amount, CGST
                            // and IGST: 1000 + 90 + 90 + 0 gives 1180.
                            rows[0]["TotalValue"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TotalValue"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmt"]);
                            rows[0]["TaxableAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]);
                            rows[0]["CGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["CGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmt"]);
                            // The State/UT column takes the TaxAmt column.
                            rows[0]["SGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["SGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxAmt"]);
                            rows[0]["IGSTAmt"] = GeneralClass.BrironexConvert.ToDecimal(rows[0]["IGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmt"]);
                        }
                        else
                        {
                            DataRow temp = hsnt.NewRow();
                            temp["HSNCODE"] = temp1["HSNCODE"];
                            temp["TotalQty"] = temp1["Qty"];
                            temp["TotalValue"] = GeneralClass.BrironexConvert.ToDecimal(temp1["TaxableAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["TaxAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["CGSTAmt"]) + GeneralClass.BrironexConvert.ToDecimal(temp1["IGSTAmt"]);
                            temp["TaxableAmt"] = temp1["TaxableAmt"];
                            temp["CGSTAmt"] = temp1["CGSTAmt"];
                            temp["SGSTAmt"] = temp1["TaxAmt"];
                            temp["IGSTAmt"] = temp1["IGSTAmt"];
                            hsnt.Rows.Add(temp);
                        }
                    }
                    hsn.AppendLine("HSN,Description,UQC,Total Quantity,Total Value,Taxable Value,Integrated Tax Amount,Central Tax Amount,State/UT Tax Amount,Cess Amount");
                    foreach (DataRow temp in hsnt.Rows)
                    {
                        // The description written for every code is Drugs & Medicines, with UQC
                        // NOS-NUMBERS and an empty cess column.
                        hsn.AppendLine(temp["HSNCODE"].ToString().Trim() + ",Drugs & Medicines,NOS-NUMBERS," + temp["TotalQty"].ToString() + "," + temp["TotalValue"].ToString() + "," + temp["TaxableAmt"].ToString() + "," + temp["IGSTAmt"].ToString() + "," + temp["CGSTAmt"].ToString() + "," + temp["SGSTAmt"].ToString() + ",");
                    }
                    // Existing files of these names in the chosen folder are replaced.
                    File.WriteAllText(sDirectory + @"\b2b.csv", b2b.ToString());
                    File.WriteAllText(sDirectory + @"\b2cl.csv", b2cl.ToString());
                    File.WriteAllText(sDirectory + @"\b2cs.csv", b2cs.ToString());
                    File.WriteAllText(sDirectory + @"\cdnr.csv", cdnr.ToString());
                    File.WriteAllText(sDirectory + @"\cdnur.csv", cdnur.ToString());
                    File.WriteAllText(sDirectory + @"\hsn.csv", hsn.ToString());
                    #endregion
                    MessageBox.Show("CSV Files with name b2b.csv, b2cl.csv, b2cs.csv, cdnr.csv, cdnur.csv, hsn.csv is Generated" + "\r\n"
                    + "\r\n" + "Please find the links related to offline tool provided by government for GST returns." + "\r\n" + " 1.Download Link Offline Tool" + "\r\n" + "https://www.gst.gov.in/download/returns" + "\r\n" + "2.Downloading and Installing Offline Utility" + "\r\n" + "https://www.gst.gov.in/help/video/downloadingandinstallingofflineutility" + "\r\n" + "3.Uploading Invoices using the Excel Templates" + "\r\n" + "https://www.gst.gov.in/help/video/uploadinginvoicesusingexceltemplates" + "\r\n" + "4.Step - by - step User Manual on uploading invoice data through Returns Offline Utility and troubleshooting" + "\r\n" + "https://tutorial.gst.gov.in/downloads/invoiceuploadVeidofflineutility.pdf");
                }
                catch (Exception ex)
                {
                    // Any failure is logged under Karvy_Upload and the method returns normally.
                    GlobalError.ErrorHandling(100, ex, true, ex.Message, "Karvy_Upload");
                }
            }
            #endregion

        }
        #endregion

        #endregion

        #region GSTSure

        #region GSTSure Upload
        /// <summary>
        /// gst sure upload sale data
        /// </summary>
        public string UploadSalesDataGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir,
            string EMailID, string Password, string pComp)
        {
            // Sale class, Invoice subclass, SI vouchers. The subclass given here is replaced row
            // by row inside UploadDataGSTSureFox, as it is for each of the four wrappers.
            return UploadDataGSTSureFox(DateFrom, DateUpto, ExecutableDir, EMailID, Password, pComp, "Sale", "Invoice", "SI");
        }
        /// <summary>
        /// gst sure upload sale credit note
        /// </summary>
        public string UploadSalesCrNoteDataGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir,
            string EMailID, string Password, string pComp)
        {
            // Sale class, SR vouchers; each row's subclass follows the sign of its taxable amount.
            return UploadDataGSTSureFox(DateFrom, DateUpto, ExecutableDir, EMailID, Password, pComp, "Sale", "Credit Note", "SR");
        }
        /// <summary>
        /// gst sure upload purchase data
        /// </summary>
        public string UploadPurchaseDataGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir,
            string EMailID, string Password, string pComp)
        {
            // Purchase class, PI vouchers; subclass per row depends on the voucher series.
            return UploadDataGSTSureFox(DateFrom, DateUpto, ExecutableDir, EMailID, Password, pComp, "Purchase", "Invoice", "PI");
        }
        /// <summary>
        /// upload purchase debit note
        /// </summary>
        public string UploadPurCrNoteDataGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir,
            string EMailID, string Password, string pComp)
        {
            // Purchase class, PR vouchers; subclass per row follows the taxable amount's sign.
            return UploadDataGSTSureFox(DateFrom, DateUpto, ExecutableDir, EMailID, Password, pComp, "Purchase", "Debit Note", "PR");
        }
        /// <summary>
        /// Upload data to GSTSure
        /// </summary>
        public string UploadDataGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, 
            string EMailID, string Password, string pComp, string Class, string SubClass,string TrnType)
        {
            // Sends every uspGetBillDetails row of TrnType in the period as one line object of a
            // JSON array to the GSTSure upload endpoint and returns the service's raw response
            // text, or an exception's message. An empty string means no auth token was obtained
            // and nothing was sent.
            string message = "";
            StringBuilder sb = new StringBuilder("[");
            // Base64 of email, colon, password, UTF-8 encoded: a and b give YTpi. It goes out as
            // the encoded-authorization header.
            string headerval = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(EMailID + ":" + Password));
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                DataSet Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1));
                DataSet Details = new DataSet();
                string[] fields = new string[] { "TrnType", "FromDate", "ToDate", "TaxTypeStr", "TinFlag", "pComp", "InclCrDrData" };
                // TrnType is passed straight to the procedure; InclCrDrData false.
                object[] values = new object[] { TrnType, DateFrom, DateUpto, "", "", pComp, false };
                SystemClass.GlobalConnection.GetDataSet(Details, "uspGetBillDetails", fields, values);
                int i = 1;
                // The total row count lets the loop put a comma after every object but the last.
                int count = Details.Tables[0].Rows.Count;
                // line_number restarts at 1 whenever InvNo differs from the previous row's, so
                // rows with InvNo 10, 10, 11 get 1, 2, 1. The count is right only when one
                // invoice's rows are adjacent, and the comparison ignores the series.
                string oldinvno = "";
                int slno = 1;
                foreach (DataRow temp in Details.Tables[0].Rows)
                {
                    if (oldinvno != temp["InvNo"].ToString())
                    {
                        oldinvno = temp["InvNo"].ToString();
                        slno = 1;
                    }
                    #region Determine DocumentSubclass
                    // For SI and PI the second character of Series decides, compared
                    // case-sensitively: lower-case z makes a sales Debit Note, lower-case x a
                    // purchase Credit Note. A Series shorter than two characters makes Substring
                    // throw and ends the whole upload with that message.
                    if (TrnType == "SI")
                        SubClass = BrironexConvert.ToString(temp["Series"]).Substring(1,1)=="z" ? "Debit Note" : "Invoice";
                    else if (TrnType == "PI")
                        SubClass = BrironexConvert.ToString(temp["Series"]).Substring(1, 1) == "x" ? "Credit Note" : "Invoice";
                    else if (TrnType == "SR")
                        SubClass = GeneralClass.BrironexConvert.ToDecimal(temp["TaxableAmt"]) > 0 ? "Credit Note" : "Debit Note";
                    else if (TrnType == "PR")
                        SubClass = GeneralClass.BrironexConvert.ToDecimal(temp["TaxableAmt"]) > 0 ? "Debit Note" : "Credit Note";
                    #endregion

                    sb.AppendLine("{");
                    sb.AppendLine("\"document_class\":\"" + Class + "\",");
                    sb.AppendLine("\"document_subclass\":\"" + SubClass + "\",");
                    sb.AppendLine("\"invoice_category\":\"\",");
                    sb.AppendLine("\"original_return_period\":\"\",");
                    // Invoice number joins series and voucher number with no separator.
                    sb.AppendLine("\"invoice_number\":\"" + temp["Series"].ToString() + temp["InvNo"].ToString() + "\",");
                    sb.AppendLine("\"invoice_date\":\"" + temp["EntryDate"].ToString() + "\",");
                    sb.AppendLine("\"invoice_value\":\"" + temp["BillAmt"].ToString() + "\",");
                    sb.AppendLine("\"invoice_status\":\"\",");
                    sb.AppendLine("\"taxpayer_gstin\":\"" + Company.Tables[0].Rows[0]["COGSTNO"].ToString() + "\",");
                    sb.AppendLine("\"counter_party_gstin\":\"" + temp["GST"].ToString() + "\",");
                    sb.AppendLine("\"reverse_charge_supply\":\"" + (GeneralClass.BrironexConvert.ToBoolean(temp["ReverseCharge"]) ? "yes" : "no") + "\",");
                    // Backslashes and slashes in the party name become spaces and quotes are
                    // escaped, keeping the hand-built JSON valid.
                    sb.AppendLine("\"counter_party_name\":\"" + temp["PartyWithoutAlias"].ToString().Replace(@"\", " ").Replace(@"/", " ").Replace("\"", "\\\"") + "\",");
                    sb.AppendLine("\"counter_party_state\":\"" + temp["StateName"].ToString() + "\",");
                    sb.AppendLine("\"ship_to_country\":\"India\",");
                    sb.AppendLine("\"original_invoice_number\":\"\",");
                    sb.AppendLine("\"original_invoice_date\":\"\",");
                    sb.AppendLine("\"original_invoice_amount\":\"\",");
                    sb.AppendLine("\"original_counter_party_gstin\":\"\",");
                    sb.AppendLine("\"original_counter_party_state\":\"\",");
                    sb.AppendLine("\"related_invoice_type\":\"\",");
                    sb.AppendLine("\"shipping_bill_date_or_bill_of_export_date\":\"\",");
                    sb.AppendLine("\"port_code\":\"\",");
                    // Adjusted invoice number and date come from the detail's reference fields,
                    // empty or blank for ordinary invoices.
                    sb.AppendLine("\"adjusted_invoice_number\":\"" + temp["GLDREFNO"].ToString() + "\",");
                    sb.AppendLine("\"adjusted_invoice_date\":\"" + temp["REFDDATE"].ToString() + "\",");
                    sb.AppendLine("\"reason_code\":\"\",");
                    sb.AppendLine("\"merchant_id\":\"\",");
                    sb.AppendLine("\"ecom_party_gstin\":\"\",");
                    sb.AppendLine("\"provisional_assessment\":\"\",");
                    // The per-invoice line counter set at the top of the loop.
                    sb.AppendLine("\"line_number\":\"" + slno.ToString() + "\",");
                    // CatName from the procedure's result is sent as the item description.
                    sb.AppendLine("\"item_details\":\"" + temp["CatName"].ToString() + "\",");
                    sb.AppendLine("\"item_code\":\"\",");
                    sb.AppendLine("\"line_type\":\"G\",");
                    sb.AppendLine("\"line_status\":\"A\",");
                    sb.AppendLine("\"hsn_or_sac\":\"" + temp["HSNCODE"].ToString() + "\",");
                    sb.AppendLine("\"uom\":\"\",");
                    sb.AppendLine("\"quantity\":\"\",");
                    sb.AppendLine("\"original_line_type\":\"\",");
                    sb.AppendLine("\"original_hsn_or_sac\":\"\",");
                    // The TaxRate and TaxAmt columns go out as the SGST figures, as in the Karvy
                    // uploads.
                    sb.AppendLine("\"taxable_value\":\"" + temp["TaxableAmt"].ToString() + "\",");
                    sb.AppendLine("\"igst_rate\":\"" + temp["IGSTRate"].ToString() + "\",");
                    sb.AppendLine("\"igst_amount\":\"" + temp["IGSTAmt"].ToString() + "\",");
                    sb.AppendLine("\"igst_itc_amount\":\"0\",");
                    sb.AppendLine("\"sgst_rate\":\"" + temp["TaxRate"].ToString() + "\",");
                    sb.AppendLine("\"sgst_itc_amount\":\"0\",");
                    sb.AppendLine("\"sgst_amount\":\"" + temp["TaxAmt"].ToString() + "\",");
                    sb.AppendLine("\"cgst_rate\":\"" + temp["CGSTRate"].ToString() + "\",");
                    sb.AppendLine("\"cgst_amount\":\"" + temp["CGSTAmt"].ToString() + "\",");
                    sb.AppendLine("\"cgst_itc_amount\":\"0\",");
                    // TDS, TCS, cess and ITC fields are all sent as 0.
                    sb.AppendLine("\"tds_rate\":\"0\",");
                    sb.AppendLine("\"tds_amount\":\"0\",");
                    sb.AppendLine("\"tcs_rate\":\"0\",");
                    sb.AppendLine("\"tcs_amount\":\"0\",");
                    sb.AppendLine("\"cess_rate\":\"0\",");
                    sb.AppendLine("\"cess_amount\":\"0\",");
                    sb.AppendLine("\"cess_itc_amount\":\"0\",");
                    sb.AppendLine("\"counter_party_type\":\"Regular Assesse\",");
                    // Place of supply is the company's own state for every line, not the party's.
                    sb.AppendLine("\"place_of_supply\":\"" + Company.Tables[0].Rows[0]["CompanyState"].ToString() + "\",");
                    sb.AppendLine("\"pre_gst\":\"N\",");
                    sb.AppendLine("\"purchase_order_number\":\"\",");
                    sb.AppendLine("\"purchase_order_date\":\"\",");
                    sb.AppendLine("\"charge_gl_account\":\"00-000-00000-000-000\",");
                    sb.AppendLine("\"counter_party_poc_email\":\"\",");
                    sb.AppendLine("\"document_sequence_name\":\"\",");
                    sb.AppendLine("\"advance_amount_applied\":0,");
                    sb.AppendLine("\"advance_reference_number\":\"\",");
                    sb.AppendLine("\"shipping_billing_or_bill_of_export_number\":\"\",");
                    sb.AppendLine("\"supply_to_sez_or_deemed_export\":\"\",");
                    sb.AppendLine("\"tax_payment_doc_num\":\"\",");
                    sb.AppendLine("\"goods_type\":\"\",");
                    sb.AppendLine("\"goods_received_date\":\"\",");
                    sb.AppendLine("\"other_charges\":0,");
                    sb.AppendLine("\"discount\":0,");
                    sb.AppendLine("\"credit_reversal_type\":0,");
                    sb.AppendLine("\"tds_igst_rate\":0,");
                    sb.AppendLine("\"tds_igst_amount\":0,");
                    sb.AppendLine("\"tds_cgst_rate\":0,");
                    sb.AppendLine("\"tds_cgst_amount\":0,");
                    sb.AppendLine("\"tds_sgst_rate\":0,");
                    sb.AppendLine("\"tds_sgst_amount\":0,");
                    sb.AppendLine("\"tcs_igst_rate\":0,");
                    sb.AppendLine("\"tcs_igst_amount\":0,");
                    sb.AppendLine("\"tcs_sgst_rate\":0,");
                    sb.AppendLine("\"tcs_sgst_amount\":0,");
                    sb.AppendLine("\"tcs_cgst_rate\":0,");
                    sb.AppendLine("\"tcs_cgst_amount\":0");
                    sb.AppendLine("}");
                    slno++;
                    // No comma after the last object; with no rows the body is just an empty
                    // array, which is still posted.
                    if (i < count)
                        sb.AppendLine(",");
                    i++;
                }
                sb.AppendLine("]");
                // The token is requested only after the body is built; a blank token means nothing
                // is sent and the message stays empty.
                string authToken = GetAuthGSTSure();
                if (!string.IsNullOrWhiteSpace(authToken))
                {
                    string data = sb.ToString();
                    string URL = "https://partners.taxngo.in/hitasp/api/v1/txn_upload/upload_data.json";
                    string Method = "POST";
                    // The Base64 credentials travel as the encoded-authorization header.
                    message = UploadDataGSTSure(data, URL, Method, authToken, headerval);
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GSTSure_Upload");
                message = exp.Message;
            }
            return message;
        }
        
        /// <summary>
        /// Register with GSTSure
        /// </summary>
        public string RegisterGSTSureFox(string ExecutableDir, string EMailID, string Password)
        {
            // Registers the company as a party with GSTSure, using the Company row for name, PAN,
            // GSTIN, registration date, address and contact, and returns the raw response or an
            // exception's message.
            string message = "";
            // The body is an object with the single key party, whose value is built below.
            StringBuilder sb = new StringBuilder("{\"party\":");
            string headerval = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(EMailID + ":" + Password));
            int index = ExecutableDir.LastIndexOf(@"\");
            try
            {
                // A missing company row makes Rows[0] throw, which ends in the catch below.
                DataRow Company = GetCompany(ExecutableDir.Substring(0, index), ExecutableDir.Substring(index + 1)).Tables[0].Rows[0];
                sb.AppendLine("{");
                sb.AppendLine("\"party_name\":\"" + Company["CompanyName"].ToString().Trim() + "\",");
                // Pan reaches the PAN alias through the case-insensitive column lookup.
                sb.AppendLine("\"pan_no\":\"" + Company["Pan"].ToString().Trim() + "\",");
                sb.AppendLine("\"gstin\":\"" + Company["COGSTNO"].ToString().Trim() + "\",");
                // The registration date is written as yyyy-MM-dd with zero-padded month and day.
                sb.AppendLine("\"registration_date\":\"" + GeneralClass.BrironexConvert.ToDateTime(Company["COGSTDATE"]).Year.ToString() + "-" + 
                    GeneralClass.BrironexConvert.ToDateTime(Company["COGSTDATE"]).Month.ToString().PadLeft(2,'0') + "-" + 
                    GeneralClass.BrironexConvert.ToDateTime(Company["COGSTDATE"]).Day.ToString().PadLeft(2,'0')+ "\",");
                sb.AppendLine("\"address_line1\":\"" + Company["CompanyAdd"].ToString().Trim() + "\",");
                sb.AppendLine("\"city\":\"" + Company["CompanyStation"].ToString().Trim() + "\",");
                sb.AppendLine("\"statecode\":\"" + Company["CompanyState"].ToString().Trim() + "\",");
                sb.AppendLine("\"country\":\"India\",");
                sb.AppendLine("\"primary_contact_name\":\"" + Company["ContactPerson"].ToString().Trim() + "\",");
                sb.AppendLine("\"email\":\"" + Company["CompanyEmail"].ToString().Trim() + "\",");
                sb.AppendLine("\"primary_contact_number\":\"" + Company["CONTACT1"].ToString().Trim() + "\",");
                sb.AppendLine("\"parent_id\":\"\",");
                // Here the Base64 credentials go in the body, and UploadDataGSTSure gets an empty
                // header value so it adds no encoded-authorization header.
                sb.AppendLine("\"encoded_authorization\":\"" + headerval + "\",");
                // licence_id comes from LIC3, the alias of COLICNO.
                sb.AppendLine("\"licence_id\":\"" + Company["LIC3"].ToString().Trim() + "\",");
                sb.AppendLine("\"branch_name\":\"\"");
                sb.AppendLine("}");
                sb.AppendLine("}");
                string authToken = GetAuthGSTSure();
                if (!string.IsNullOrWhiteSpace(authToken))
                {
                    string data = sb.ToString();
                    // The party creation endpoint; the auth token is the only header besides the
                    // content type.
                    string URL = " https://partners.taxngo.in/hita/parties/create_party.json";
                    string Method = "POST";
                    message = UploadDataGSTSure(data, URL, Method, authToken,"");
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GSTSure_Upload");
                message = exp.Message;
            }
            return message;
        }
        /// <summary>
        /// Get Txn From GSTSure
        /// </summary>
        public DataSet GetTransactionGSTSure(DateTime FromDate, DateTime ToDate, string ExecutableDir,string TrnType, string Status)
        {
            // Returns a DataSet holding the result table of the service's transaction query for
            // the company's GSTIN, the status and type given and the date range, or an empty
            // DataSet after logging any failure.
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                int index = ExecutableDir.LastIndexOf(@"\");
                string mCompPath = ExecutableDir.Substring(0, index);
                string DataDir = ExecutableDir.Substring(index + 1);
                DataRow Company = this.GetCompany(mCompPath, DataDir).Tables[0].Rows[0];

                // The token is not checked for blank here; the request is made either way.
                string authToken = GetAuthGSTSure();
                // Dates go into the query as yyyy-MM-dd with zero-padded month and day.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://partners.taxngo.in/hitasp/api/v1/gstr/get_txns_by_date_range.json?gstin=" + Company["COGSTNO"].ToString() + 
                    "&&status=" + Status + "&&from_date=" + FromDate.Year.ToString() + @"-" + FromDate.Month.ToString().PadLeft(2,'0') 
                    + @"-" + FromDate.Day.ToString().PadLeft(2,'0') + "&&to_date=" + ToDate.Year.ToString()
                    + @"-" + ToDate.Month.ToString().PadLeft(2, '0') + @"-" + ToDate.Day.ToString().PadLeft(2, '0') + "&&txn_type="+TrnType);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("auth-token", authToken);
                httpWebRequest.Method = "GET";
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    GetTxnResponse Rslt = JsonConvert.DeserializeObject<GetTxnResponse>(result);
                    // The deserialized result table becomes the set's only table.
                    ds.Tables.Add(Rslt.result);
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GSTSure_Upload");
                // On any failure the partly filled set is dropped for a new empty one, so callers
                // get zero tables rather than an exception.
                ds = new DataSet();
            }
            return ds;
        }
        /// <summary>
        /// Delete Txn
        /// </summary>
        public string DelTransactionGSTSure(string ExecutableDir,string EntryNo,  string Class)
        {
            // Asks GSTSure to delete the transactions with this document class and invoice number
            // for the company's GSTIN, and returns the service's result text or an exception's
            // message.
            string Message ="";
            try
            {
                int index = ExecutableDir.LastIndexOf(@"\");
                string mCompPath = ExecutableDir.Substring(0, index);
                string DataDir = ExecutableDir.Substring(index + 1);
                DataRow Company = this.GetCompany(mCompPath, DataDir).Tables[0].Rows[0];

                string authToken = GetAuthGSTSure();
                // Class and EntryNo go into the query string as given; the method is DELETE.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://partners.taxngo.in/hitasp/api/v1/gstr/delete_txns.json?gstin=" + Company["COGSTNO"].ToString()
                    + "&&doc_class=" + Class + "&&inv_number=" + EntryNo);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("auth-token", authToken);
                httpWebRequest.Method = "DELETE";
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    DelTxnResponse Rslt = JsonConvert.DeserializeObject<DelTxnResponse>(result);
                    // The result field of the reply becomes the returned message.
                    Message = Rslt.result;
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GSTSure_Upload");
                Message = exp.Message;
            }
            return Message;
        }
        /// <summary>
        /// Get Txn With Error GSTSure
        /// </summary>
        public DataSet GetErrorTxnGSTSure(DateTime FromDate, DateTime ToDate, string ExecutableDir, string TrnType)
        {
            // Fetches the transactions GSTSure holds as errors for the company's GSTIN, the
            // document class and the date range, as a DataSet with one table, or an empty set
            // after logging a failure.
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                int index = ExecutableDir.LastIndexOf(@"\");
                string mCompPath = ExecutableDir.Substring(0, index);
                string DataDir = ExecutableDir.Substring(index + 1);
                DataRow Company = this.GetCompany(mCompPath, DataDir).Tables[0].Rows[0];

                string authToken = GetAuthGSTSure();
                // TrnType is sent as doc_class here, so callers pass the class name the service
                // expects.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://partners.taxngo.in/hitasp/api/v1/gstr/error_txns_by_date_range.json?gstin=" + 
                    Company["COGSTNO"].ToString() + "&&doc_class=" + TrnType +"&&from_date=" + FromDate.Year.ToString() + @"-" + FromDate.Month.ToString().PadLeft(2, '0') + @"-" + FromDate.Day.ToString().PadLeft(2, '0') + "&&to_date=" + ToDate.Year.ToString()
                    + @"-" + ToDate.Month.ToString().PadLeft(2, '0') + @"-" + ToDate.Day.ToString().PadLeft(2, '0'));
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("auth-token", authToken);
                httpWebRequest.Method = "GET";
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    GetTxnResponse Rslt = JsonConvert.DeserializeObject<GetTxnResponse>(result);
                    // The error rows come back as the set's only table.
                    ds.Tables.Add(Rslt.result);
                }
            }
            catch (Exception exp)
            {
                GlobalError.ErrorHandling(100, exp, true, exp.Message, "GSTSure_Upload");
                // Failures give an empty set, as in GetTransactionGSTSure.
                ds = new DataSet();
            }
            return ds;
        }
        #endregion

        #region GST 3B FOx GSTSure
        public string UploadGSTR3BGSTSureFox(DateTime DateFrom, DateTime DateUpto, string ExecutableDir, string EMailID, string Password, string pComp)
        {
            string message = "";
            return message;
        }
        #endregion
        #endregion

        #region Private Methods
        /// <summary>
        /// Get Company Setting
        /// </summary>
        private DataSet GetCompany(string mCompPath, string DataDir)
        {
            // Reads the Company row whose CODIR equals the data folder's name, with the folder
            // above it as the FoxPro data source.
            DataSet Temp = new DataSet();
            // Columns are aliased to the names callers use (CompanyName, PAN, COGSTNO,
            // CompanyState and so on) and all raw columns are also selected. DataDir passes
            // through SqlText, so a quote in the folder name stays inside the literal.
            string sqlstr = "Select CoNAME as CompanyName,COPHONE1 as CONTACT1,CORESPHONE as CONTACT2,COMOBILE as CONTACT3,COLICNO as LIC3,COLICNO2 as LIC4,"
                + "COAddress as CompanyAdd, CoStation as CompanyStation, CoPin As CompanyPinCode,COPANNO as PAN,COSIGNAUTH as ContactPerson,COCSTNO as CST,"
                + "COCSTDATE as CSTDATE,CORSTNO as TIN,CORSTDATE as TinIDate, CoState as CompanyState, COFax as CompanyFax, COEMAIl As CompanyEmail,"
                + "CoPhone1 as Contact1 ,COSTCODE,COGSTNO,COGSTDATE, "
                + "* from Company Where CODIR='" + SqlText(DataDir) + "'";
            // The SQL text and a VFP OLE DB connection string for mCompPath are handed to
            // GetDataSet along with a procedure name; callers read Tables[0].Rows[0], so no
            // matching company ends in an index exception at the caller.
            SystemClass.GlobalConnection.GetDataSet(Temp, "uspGetSysDefCompValues", null, null, sqlstr,
                "Provider=vfpoledb.1;Data Source=" + mCompPath.Trim() + ";Collating Sequence=general");
            // The set is returned as filled; callers treat its first row as the company.
            return Temp;
        }
        
        /// <summary>
        /// Get Bill Details
        /// </summary>
        private DataSet GetBilDetails(string TrnType, DateTime DateFrom, DateTime DateUpto, string pComp, bool InclCrDrData)
        {
            // dtos yields yyyymmdd, rearranged to dd/mm/yyyy: Right 2 is the day, Substr from
            // position 5 for 2 the month, Left 4 the year. Amounts are summed per voucher, tax
            // line and HSN code and multiplied by -1 only when @InclCrDrData is true and the
            // voucher is SR or PR. Occurs(GLTRNTYPE, @TrnType) > 0 keeps vouchers whose type
            // appears inside the parameter, so SI/PI would select both types. BillAmt is the
            // absolute header amount.
            string SQLString = "Select VH.GLVHNO as InvNo,(Right(dtos(Vh.Gldate), 2) + '/' + Substr(dtos(Vh.GlDate), 5, 2) + '/' + left(dtos(Vh.Gldate), 4)) as EntryDate ,"
                + "VH.GLACNAME as PartyWithoutAlias,VH.GLGSTNO as GST,Abs(VH.GLAMOUNT) as BillAmt,VH.GLVTSERIES as Series, VH.GLVHNO BillNo, VH.GLREFNO as RefNo,"
                + "VD.GLDREFNO, VH.GLTRNTYPE as TranName,(Right(dtos(Vh.GlRefDt),2)+'/'+Substr(dtos(Vh.GlRefdt),5,2)+'/'+left(dtos(Vh.GLRefDt),4)) as RefDate,"
                + "(Right(dtos(VD.GlDRefDt),2)+'/'+Substr(dtos(VD.GlDRefdt),5,2)+'/'+left(dtos(VD.GLDRefDt),4)) as RefDDate,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLTAXABLE)) As TaxableAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLTAXAMT))  As TaxAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLCGSTAMT))  As CGSTAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLIGSTAMT))  As IGSTAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLPOSTAMT)) As VoucherAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLTOTQTY)) As Qty,"
                + "VH.GLSNSTCD as StateCode,VH.GLSNSTATE as StateName,VD.GLHSNCODE as HSNCODE, Left(VD.GLTXSEQNO,3) as TaxCode,VD.GLTAXRATE as TaxRate,"
                + "VD.GLCGSTRATE as CGSTRate,VD.GLIGSTRATE as IGSTRate,VH.GLTRNTYPE as TranDesc, VH.GLREVCHARG As ReverseCharge from VATHDR as VH "
                + "Inner join VATDtl as VD on VH.GlVtSeries+VH.GlVhNo=VD.GLVTseries+VD.GLVHNo "
                + "Where Occurs(VH.GLTRNTYPE ,@TrnType)>0 And VH.GLDATE>=@FromDate And VH.GLDATE<=@ToDate "
                + "Group By VH.GLVTSERIES,VH.GLVHNO ,VH.GLDATE ,VH.GLACNAME,VH.GLACISNO,VH.GLTinNo ,VH.GLGSTNO,VH.GLSTATION,VH.GLAMOUNT ,VH.GLPERMITNO,VH.GLINVNO,"
                + "VH.GLREFNO,VD.GLDREFNO,VH.GLTRNTYPE,VH.GLREFDT,VD.GLDREFDT,VD.GLTXSEQNO,VD.GLTAXRATE,VD.GLCGSTRATE,VD.GLIGSTRATE,Statecode,statename,"
                + "HsnCode,VH.GLREVCHARG Order by VH.GLDATE, VH.GLVTSERIES, VH.GLVHNO, VD.GLTAXRATE";
            // The same DataSet is filled and returned; an empty result still has its table, which
            // the callers count.
            System.Data.DataSet Temp = new DataSet();
            string[] fields = new string[] { "TrnType", "FromDate", "ToDate", "pComp","InclCrDrData" };
            object[] values = new object[] { TrnType, DateFrom, DateUpto, pComp,InclCrDrData };
            // The five names pair by position with the values and with the @-prefixed names in the
            // text.
            SystemClass.GlobalConnection.GetDataSet(Temp, "", fields, values, SQLString, "");
            return Temp;
        }
        /// <summary>
        /// Get Bill Details tax wise
        /// </summary>
        private DataSet GetBillDetailsTaxWise(string TrnType, DateTime DateFrom, DateTime DateUpto, string pComp, bool InclCrDrData)
        {
            // Same query as GetBilDetails without HSN code and quantity, so lines of one tax
            // sequence with different HSN codes merge into one row per voucher and tax line.
            string SQLString = "Select VH.GLVHNO as InvNo,(Right(dtos(Vh.Gldate), 2) + '/' + Substr(dtos(Vh.GlDate), 5, 2) + '/' + left(dtos(Vh.Gldate), 4)) as EntryDate ,"
                + "VH.GLACNAME as PartyWithoutAlias,VH.GLGSTNO as GST,Abs(VH.GLAMOUNT) as BillAmt,VH.GLVTSERIES as Series, VH.GLVHNO BillNo, VH.GLREFNO as RefNo,"
                + "VD.GLDREFNO, VH.GLTRNTYPE as TranName,(Right(dtos(Vh.GlRefDt),2)+'/'+Substr(dtos(Vh.GlRefdt),5,2)+'/'+left(dtos(Vh.GLRefDt),4)) as RefDate,"
                + "(Right(dtos(VD.GlDRefDt),2)+'/'+Substr(dtos(VD.GlDRefdt),5,2)+'/'+left(dtos(VD.GLDRefDt),4)) as RefDDate,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLTAXABLE)) As TaxableAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLTAXAMT))  As TaxAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLCGSTAMT))  As CGSTAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLIGSTAMT))  As IGSTAmt,"
                + "Sum(iif(@InclCrDrData=.T. .and. (VH.GLTRNTYPE='SR' .or. VH.GLTRNTYPE='PR') ,-1,1)*(VD.GLPOSTAMT)) As VoucherAmt,"
                + "VH.GLSNSTCD as StateCode,VH.GLSNSTATE as StateName, Left(VD.GLTXSEQNO,3) as TaxCode,VD.GLTAXRATE as TaxRate,"
                + "VD.GLCGSTRATE as CGSTRate,VD.GLIGSTRATE as IGSTRate,VH.GLTRNTYPE as TranDesc, VH.GLREVCHARG As ReverseCharge from VATHDR as VH "
                + "Inner join VATDtl as VD on VH.GlVtSeries+VH.GlVhNo=VD.GLVTseries+VD.GLVHNo "
                + "Where Occurs(VH.GLTRNTYPE ,@TrnType)>0 And VH.GLDATE>=@FromDate And VH.GLDATE<=@ToDate "
                + "Group By VH.GLVTSERIES,VH.GLVHNO ,VH.GLDATE ,VH.GLACNAME,VH.GLACISNO,VH.GLTinNo ,VH.GLGSTNO,VH.GLSTATION,VH.GLAMOUNT ,VH.GLPERMITNO,VH.GLINVNO,"
                + "VH.GLREFNO,VD.GLDREFNO,VH.GLTRNTYPE,VH.GLREFDT,VD.GLDREFDT,VD.GLTXSEQNO,VD.GLTAXRATE,VD.GLCGSTRATE,VD.GLIGSTRATE,Statecode,statename,"
                + "VH.GLREVCHARG Order by VH.GLDATE, VH.GLVTSERIES, VH.GLVHNO, VD.GLTAXRATE";
            System.Data.DataSet Temp = new DataSet();
            string[] fields = new string[] { "TrnType", "FromDate", "ToDate", "pComp", "InclCrDrData" };
            object[] values = new object[] { TrnType, DateFrom, DateUpto, pComp, InclCrDrData };
            // Filled through the same call as GetBilDetails, with the same five names and values.
            SystemClass.GlobalConnection.GetDataSet(Temp, "", fields, values, SQLString, "");
            return Temp;
        }
        /// <summary>
        /// Upload to Karvy
        /// </summary>
        public string UploadDataKarvy(string Data, string URL, string Method, string EMailID, string Password)
        {
            // Returned as-is: empty only if the reply could not be read, null if the reply had no
            // transid.
            string transid = "";
            try
            {
                string accept = "application/json";
                string clientid = "<karvy-client-id>";
                string clientsecret = "<karvy-client-secret>";
                string contenttype = "application/json";
                // Sent as the type header on every Karvy upload and validation request.
                string type = "Magic";

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpWebRequest.Accept = accept;
                httpWebRequest.ContentType = contenttype;
                httpWebRequest.Headers.Add("clientid", clientid);
                httpWebRequest.Headers.Add("clientsecret", clientsecret);
                httpWebRequest.Headers.Add("emailid", EMailID);
                httpWebRequest.Headers.Add("password", Password);
                httpWebRequest.Headers.Add("type", type);
                httpWebRequest.Method = Method;
                // The request body is saved as KarvyUpload.txt in the executable folder before
                // sending, replacing the previous upload's copy; if this write throws, nothing is
                // sent.
                File.WriteAllText(General.gblstrExecutableDir + @"\KarvyUpload.txt", Data);
                // The body is written as UTF-8 bytes; the response is requested right after.
                Stream stream = httpWebRequest.GetRequestStream();
                byte[] byte1 = System.Text.Encoding.UTF8.GetBytes(Data);
                stream.Write(byte1, 0, byte1.Length);
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    KarvyResponse Rslt = JsonConvert.DeserializeObject<KarvyResponse>(result);
                    // A null transid or status code 0 shows the service's error code and message
                    // in a dialog; the transid is returned either way.
                    transid = Rslt.transid;
                    if (transid == null || Rslt.status_cd == "0")
                    {
                        SystemClass.GlobalError.Show(Rslt.error_cd + " " + Rslt.message, "GST Return");
                    }
                }
            }
            catch
            {
                // Exceptions reach the caller unchanged.
                throw;
            }
            return transid;
        }
        /// <summary>
        /// Validate Data Karvy
        /// </summary>
        public System.Data.DataSet ValidateDataKarvy(string URL, string Method, string EMailID, string Password)
        {
            // Assigned only from the reply; any failure leaves the method by exception.
            DataSet err;
            try
            {
                string accept = "application/json";
                string clientid = "<karvy-client-id>";
                string clientsecret = "<karvy-client-secret>";
                string contenttype = "application/json";
                string type = "Magic";

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpWebRequest.Accept = accept;
                httpWebRequest.ContentType = contenttype;
                httpWebRequest.Headers.Add("clientid", clientid);
                httpWebRequest.Headers.Add("clientsecret", clientsecret);
                httpWebRequest.Headers.Add("emailid", EMailID);
                httpWebRequest.Headers.Add("password", Password);
                httpWebRequest.Headers.Add("type", type);
                httpWebRequest.Method = Method;
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    // The raw reply is saved as Error_KarvyUpload.txt in the executable folder,
                    // replacing the last one.
                    File.WriteAllText(General.gblstrExecutableDir + @"\Error_KarvyUpload.txt", result);
                    // Deserializing to DataSet expects a JSON object whose properties are arrays
                    // of row objects; each property becomes a table named after it.
                    err = JsonConvert.DeserializeObject<DataSet>(result);
                }
            }
            catch
            {
                throw;
            }
            return err;
        }

        /// <summary>
        /// Get Authentication from GSTSure
        /// </summary>
        public string GetAuthGSTSure()
        {
            // Returned blank only if the reply could not be read; callers test for blank before
            // uploading.
            string auth="";
            try
            {
                string clientid = "<gstsure-client-id>";
                string clientsecret = "<gstsure-client-secret>";
                string contenttype = "application/json";
                
                // A POST with only client id and secret headers and no body; each GSTSure
                // operation calls this anew, so every operation gets its own token.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create("https://partners.taxngo.in/hitasp/api/v1/authenticate/validate_client.json");
                httpWebRequest.ContentType = contenttype;
                httpWebRequest.Headers.Add("client-id", clientid);
                httpWebRequest.Headers.Add("client-secret", clientsecret);
                httpWebRequest.Method = "POST";
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    string result = streamReader.ReadToEnd();
                    Validation Rslt = JsonConvert.DeserializeObject<Validation>(result);
                    // The token sits in the result object of the reply; a reply without result
                    // throws here.
                    auth = Rslt.result.auth_token;
                }
            }
            catch
            {
                throw;
            }
            return auth;
        }
        /// <summary>
        /// Upload Data To GSTSure
        /// </summary>
        public string UploadDataGSTSure(string Data, string URL, string Method, string AuthToken,string encoded_authorization)
        {
            // The raw response body, returned unparsed to the caller.
            string Message ="";
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add("auth-token", AuthToken);
                // The encoded-authorization header is added only when a non-blank value is passed;
                // registration passes an empty one.
                if (!string.IsNullOrWhiteSpace(encoded_authorization))
                    httpWebRequest.Headers.Add("encoded-authorization", encoded_authorization);
                httpWebRequest.Method = Method;
                // The body is written as UTF-8 bytes before the response is requested.
                Stream stream = httpWebRequest.GetRequestStream();
                byte[] byte1 = System.Text.Encoding.UTF8.GetBytes(Data);
                stream.Write(byte1, 0, byte1.Length);
                var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    Message = streamReader.ReadToEnd();
                }
            }
            catch
            {
                // Exceptions reach the caller unchanged.
                throw;
            }
            return Message;
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Shows a modal save dialog, so it needs the UI thread. Returns an empty string when the
        /// user cancels or names no file, which every caller treats as do nothing.
        /// </summary>
        public string GetFileConnectionStr()
        {
            SaveFileDialog Dialog = new SaveFileDialog();
            // The dialog result is not checked; cancelling leaves FileName empty, which is what
            // the test below catches.
            Dialog.ShowDialog();

            string name = Dialog.FileName;
            string strCon = "";
            if (name != "")
            {
                // EndsWith here is case-sensitive, so a name ending in .XLS takes the other
                // branch.
                if (name.EndsWith(".xls"))
                {
                    // .xls files use the Jet 4.0 provider with the first row read as headings.
                    strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + name + ";Extended Properties='Excel 8.0;HDR=YES;IMEX=2;';";
                }
                else
                {
                    // Any other name uses the ACE 12.0 provider with HDR=No, so sheet columns are
                    // named F1, F2 and so on, as GenerateExcelR1Fox relies on.
                    strCon = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + name + ";Extended Properties='Excel 8.0;HDR=No;IMEX=3;';";
                }
            }
            return strCon;
        }

        /// <summary>
        /// Turns any value into text and doubles each single quote so it fits inside a quoted SQL
        /// literal: A'B becomes A''B. Convert.ToString gives an empty string for null and for
        /// DBNull.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
        #endregion
    }
}
