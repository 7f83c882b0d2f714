/*
 * Checks GSTReturns' Karvy uploads for September 2017, both the database-driven uploads and the
 * Fox uploads that read the company folder. Each test runs an upload and then inspects two things:
 * what reached the Karvy endpoint and what the call returned. The helpers Invalid and Fox wrap a
 * call in a Dialogs scope and fail if any message box opened. Sent reads the JSON lines recorded
 * for the latest transaction, so a Sent check reflects only the upload made just before it. When a
 * test uploads twice, its later Sent checks cover only the second call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GSTReturns.Tests
{
    /// <summary>Uploads to Karvy (September 2017), from the procedures and from the FoxPro bills.</summary>
    public class KarvyTests : TestBase
    {
        /// <summary>
        /// Credentials passed to every upload; the tests that pass an empty password instead expect
        /// Karvy's AUTH401 reply.
        /// </summary>
        private const string Email = "accounts@example.com", Password = "secret";
        /// <summary>
        /// Bounds of the reporting period; several tests narrow the end date to leave out the
        /// period's last bills.
        /// </summary>
        private static readonly DateTime From = Day(2017, 9, 1), Upto = Day(2017, 9, 30);
        /// <summary>
        /// The error text returned by the Fox uploads ends each entry with Environment.NewLine, so
        /// the expected strings are built with it.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Returns the JSON lines stored under the most recent transaction id, so it reflects only
        /// the latest upload that sent anything.
        /// </summary>
        private static List<JObject> Sent()
        {
            return Karvy.Lines[Karvy.LastTransid];
        }

        /// <summary>
        /// Projects one field from every sent line, in the order sent, cast to string; a line
        /// without the field yields null.
        /// </summary>
        private static string[] Sent(string field)
        {
            return Sent().Select(line => (string)line[field]).ToArray();
        }

        /// <summary>
        /// Runs a database-driven upload and fails if a message box was shown. It then requires the
        /// returned DataSet to hold exactly one table with exactly one row, and returns that row
        /// for field checks.
        /// </summary>
        private static DataRow Invalid(Func<DataSet> upload)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                DataSet invalid = upload();
                Assert.Empty(dialogs.Messages);
                return Assert.Single(Assert.Single(invalid.Tables.Cast<DataTable>()).Rows.Cast<DataRow>());
            }
        }

        /// <summary>
        /// Applies the same no-message guard to the Fox uploads, which return their errors as one
        /// string instead of a DataSet.
        /// </summary>
        private string Fox(Func<string> upload)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                string errors = upload();
                Assert.Empty(dialogs.Messages);
                return errors;
            }
        }

        [Fact]
        public void UploadSalesData_ReturnsTheInvalidLinesRenamed()
        {
            DataRow row = Invalid(() => Returns.UploadSalesData("GS", From, Upto, 1, 1, Email, Password));

            // Both lines reach Karvy, but only K2 comes back as invalid, with its date in
            // dd/MM/yyyy form.
            Assert.Equal(new[] { "K1", "K2" }, Sent("InvoiceNo"));
            Assert.Equal("K2", row["InvoiceNo"]);
            Assert.Equal("06/09/2017", row["InvoiceDate"]);
            Assert.Equal("24AAGCM3456D1ZX", row["CustomerGSTINID"]);
            Assert.Equal("Invalid GSTIN 24AAGCM3456D1ZX", row["validationError"]);
        }

        [Fact]
        public void UploadSalesCrData_ReturnsTheInvalidNotes()
        {
            DataRow row = Invalid(() => Returns.UploadSalesCrData("GS", From, Upto, 1, 1, Email, Password));

            Assert.Equal("KC-2017-000000002", row["RevisedDCNoteNo"]);
            Assert.Equal("K1", row["OrginalInvNoID"]);
            Assert.Equal("Document number must have 1 to 16 characters", row["validationError"]);
        }

        [Fact]
        public void UploadPurchaseData_ReturnsTheInvalidLines()
        {
            DataRow row = Invalid(() => Returns.UploadPurchaseData("GP", From, Upto, 1, 1, Email, Password));

            Assert.Equal("T-9", row["InvoiceNo"]);
            Assert.Equal("Invalid GSTIN 33AAHCT7890E1Z9", row["validationError"]);
        }

        [Fact]
        public void UploadPurDrData_ReturnsTheInvalidNotes()
        {
            DataRow row = Invalid(() => Returns.UploadPurDrData("GP", From, Upto, 1, 1, Email, Password));

            Assert.Equal("D2", row["RevisedDCNoteNo"]);
            Assert.Equal("Invalid GSTIN 24AAGCM3456D1ZQX", row["validationError"]);
        }

        [Fact]
        public void UploadSalesFox_ReportsStateCodesAndInvalidLines_SkipsTheCompanysOwnGSTIN()
        {
            // ExecutableDir is the company folder that the Fox uploads read from.
            string errors = Fox(() => Returns.UploadSalesFox(From, Upto, ExecutableDir, Email, Password, "TESTCO"));

            Assert.Equal("Invoice No : 302 Invoice Date : 06/09/2017 Error : Invalid GSTIN Format, First Two Characers must be state code " + NL
                + "Invoice No : SB304 Invoice Date : 08/09/2017 Error : Invalid GSTIN 24AAGCM3456D1ZX" + NL, errors);
            // Bill 302 fails the state-code check and is never sent, while SB304 is sent and then
            // rejected by Karvy; both appear in the error text.
            Assert.Equal(new[] { "SB301", "SB304" }, Sent("InvoiceNo"));
            // Every sent line carries the company's own GSTIN as processgstin.
            Assert.Equal(new[] { "27AAACS1234A1Z2", "27AAACS1234A1Z2" }, Sent("processgstin"));

            // The period's last bills are skipped (a bad GSTIN, then the company's own): no comma is left behind.
            Fox(() => Returns.UploadSalesFox(From, Day(2017, 9, 7), ExecutableDir, Email, Password, "TESTCO"));
            // With the period ending on 7 September, only SB301 remains to send, and Sent now
            // reads the second upload's transaction.
            Assert.Equal(new[] { "SB301" }, Sent("InvoiceNo"));
        }

        [Fact]
        public void UploadSalesCrNoteFox_SendsCreditOrDebitBySign()
        {
            string errors = Fox(() => Returns.UploadSalesCrNoteFox(From, Upto, ExecutableDir, Email, Password, "TESTCO"));

            Assert.Equal("Invoice No : 402 Invoice Date : 11/09/2017 Error : Invalid GSTIN Format, First Two Characers must be state code " + NL, errors);
            // Note 402 is held back by its state code, so only SC401 and SC403 go out.
            Assert.Equal(new[] { "SC401", "SC403" }, Sent("RevisedDCNoteNo"));
            Assert.Equal(new[] { "Credit", "Debit" }, Sent("Typeofnote"));
            Assert.Equal(new[] { "SB301", "SB301" }, Sent("OrginalInvNo"));

            // The last note has a bad GSTIN and is skipped.
            Fox(() => Returns.UploadSalesCrNoteFox(From, Day(2017, 9, 11), ExecutableDir, Email, Password, "TESTCO"));
            Assert.Equal(new[] { "SC401" }, Sent("RevisedDCNoteNo"));
        }

        [Fact]
        public void UploadPurchaseFox_SendsWhatTheRulesTake()
        {
            string errors = Fox(() => Returns.UploadPurchaseFox(From, Upto, ExecutableDir, Email, Password, "TESTCO"));

            Assert.Equal("Invoice No : INV78 Invoice Date : 07/09/2017 Error : Invalid GSTIN 24AAGCM3456D1ZX" + NL, errors);
            // Reverse charge, unregistered, or another GSTIN: PB503 (own GSTIN, no reverse charge) stays out.
            // The supplier's reference and date where given, else series + number and the entry date.
            Assert.Equal(new[] { "INV77/A", "INV77/A", "PB502", "PB504", "INV78" }, Sent("InvoiceNo"));
            // The Fox purchase lines use the key invoiceDate in lower case, and JObject lookups
            // are case-sensitive, so the key must match exactly.
            Assert.Equal(new[] { "02/09/2017", "02/09/2017", "04/09/2017", "06/09/2017", "07/09/2017" }, Sent("invoiceDate"));
            // Each line carries its invoice's totals.
            Assert.Equal(new[] { "1500", "1500", "500", "500", "1000" }, Sent("TotalTaxableValue"));
            Assert.Equal(new[] { "210", "210", "60", "0", "120" }, Sent("TotalTaxITC"));
            // Only PB502, the third line, is marked as reverse charge.
            Assert.Equal(new[] { "no", "no", "yes", "no", "no" }, Sent("reverseCharge"));
            // PB504 carries an empty pos rather than omitting it, since a missing field would read
            // as null here.
            Assert.Equal(new[] { "24", "24", "27", "", "24" }, Sent("pos"));

            // The last bill (the company's own GSTIN) stays out.
            Fox(() => Returns.UploadPurchaseFox(From, Day(2017, 9, 5), ExecutableDir, Email, Password, "TESTCO"));
            // Ending the period on 5 September drops PB504 and INV78.
            Assert.Equal(new[] { "INV77/A", "INV77/A", "PB502" }, Sent("InvoiceNo"));
        }

        [Fact]
        public void UploadPurCrNoteFox_SendsCreditOrDebitBySign()
        {
            string errors = Fox(() => Returns.UploadPurCrNoteFox(From, Upto, ExecutableDir, Email, Password, "TESTCO"));

            // The last note has a bad GSTIN and is skipped.
            Assert.Equal("Invoice No : 603 Invoice Date : 17/09/2017 Error : Invalid GSTIN Format, First Two Characers must be state code " + NL
                + "Cr/Dr Note No : PD602 Cr/Dr Note Date : 16/09/2017 Error : Invalid GSTIN 24AAGCM3456D1ZX" + NL, errors);
            // Only two notes are sent, and both cite INV/77 as their original invoice.
            Assert.Equal(new[] { "Credit", "Debit" }, Sent("Typeofnote"));
            Assert.Equal(new[] { "INV/77", "INV/77" }, Sent("OrginalInvNo"));
        }

        [Fact]
        public void UploadGSTR3BFox_SendsTheB2BOutwardTotals_ReturnsKarvysError()
        {
            // An empty string means the return was filed with nothing to report.
            Assert.Equal("", Fox(() => Returns.UploadGSTR3BFox(From, Upto, ExecutableDir, Email, Password, "TESTCO")));

            // The request is looked up by the company's GSTIN together with 092017, the September
            // 2017 period.
            JObject request = Karvy.GSTR3B["27AAACS1234A1Z2/092017"];
            Assert.Equal("Test Pharma", (string)request["cust_name"]);
            JToken outward = request["sup_details"]["osup_det"];
            // The outward taxable value and the four tax amounts are compared as decimals in this
            // fixed order.
            Assert.Equal(new decimal[] { 3000, 300, 60, 60, 5 },
                new[] { "txval", "iamt", "camt", "samt", "csamt" }.Select(f => (decimal)outward[f]));
            // No made-up inter-state supplies are filed.
            Assert.All(request["inter_sup"].Children<JProperty>(), list => Assert.Empty(list.Value));

            // Karvy's error status comes back as the message.
            Assert.Equal("AUTH401 Email id and password are required",
                Fox(() => Returns.UploadGSTR3BFox(From, Upto, ExecutableDir, Email, "", "TESTCO")));
        }

        [Fact]
        public void UploadSalesFox_WithoutPassword_ShowsKarvysErrorAndValidatesNothing()
        {
            // Records the latest transaction id so the test can show afterwards that no line was
            // sent.
            string before = Karvy.LastTransid;
            using (Dialogs dialogs = new Dialogs())
            {
                string errors = Returns.UploadSalesFox(From, Upto, ExecutableDir, Email, "", "TESTCO");

                // Dialogs records each message as its title and text joined by a colon.
                Assert.Equal(new[] { "GST Return: AUTH401 Email id and password are required" }, dialogs.Messages);
                // SB304 is rejected only by Karvy's validation, so its absence shows that
                // validation never ran.
                Assert.DoesNotContain("SB304", errors);
            }
            // The transaction id is unchanged, so nothing reached Karvy after the authentication
            // failure.
            Assert.Equal(before, Karvy.LastTransid);
        }

        [Fact]
        public void UploadFox_WithNoBills_SaysNoDataExist()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                // November 2017 has no purchase bills, so the upload returns an empty error string
                // and shows a message instead.
                Assert.Equal("", Returns.UploadPurchaseFox(Day(2017, 11, 1), Day(2017, 11, 30), ExecutableDir, Email, Password, "TESTCO"));

                Assert.Equal(new[] { "Upload: No Data Exist" }, dialogs.Messages);
            }
        }
    }
}
