/*
 * Runs the GSTSure calls against GSTSureStub: the company is registered from its FoxPro data, each
 * kind of bill is uploaded, and the tests read what the server kept (GSTSure.Parties,
 * GSTSure.Lines) or what the look-ups return. Run and Upload wrap each call in a Dialogs scope
 * that must see no message, so a call that reports an error through a dialog fails the test. The
 * server drops an invoice's kept lines when that invoice is sent again, so uploading the same
 * bills in several tests leaves one copy of each line.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GSTReturns.Tests
{
    /// <summary>GSTSure: registering the company, uploads from the FoxPro bills (October 2017), and look-ups.</summary>
    public class GSTSureTests : TestBase
    {
        /// <summary>
        /// Company is the GSTIN that registration reports. The server keeps uploaded lines under it
        /// as taxpayer_gstin, which is the field Kept filters on.
        /// </summary>
        private const string Email = "accounts@example.com", Password = "secret", Company = "27AAACS1234A1Z2";
        private static readonly DateTime From = Day(2017, 10, 1), Upto = Day(2017, 10, 31);

        private string Run(Func<string> job)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                string message = job();
                Assert.Empty(dialogs.Messages);
                return message;
            }
        }

        /// <summary>
        /// Upload registers first because the server refuses an upload whose encoded-authorization
        /// matches no registered party, as the refusal test shows.
        /// </summary>
        private string Upload(Func<DateTime, DateTime, string, string, string, string, string> upload)
        {
            Run(() => Returns.RegisterGSTSureFox(ExecutableDir, Email, Password));
            return Run(() => upload(From, Upto, ExecutableDir, Email, Password, "TESTCO"));
        }

        /// <summary>The field of the kept lines whose voucher numbers start so (SI 70x, SR 80x, PI 90x, PR 95x).</summary>
        private static string[] Kept(string voucher, string field)
        {
            // Substring(2) skips the two-character series (SE, Sz, SF, PE, PF), so "70" matches
            // both SE701 and Sz702. The rows come back in the order the server kept them, which is
            // upload order.
            return GSTSure.Lines.Where(l => (string)l["taxpayer_gstin"] == Company && ((string)l["invoice_number"]).Substring(2).StartsWith(voucher))
                .Select(l => (string)l[field]).ToArray();
        }

        [Fact]
        public void RegisterGSTSureFox_RegistersTheCompany()
        {
            Assert.Contains("Party 27AAACS1234A1Z2 registered", Run(() => Returns.RegisterGSTSureFox(ExecutableDir, Email, Password)));

            JObject party = GSTSure.Parties[Company];
            Assert.Equal("Test Pharma", (string)party["party_name"]);
            Assert.Equal("2017-07-01", (string)party["registration_date"]);
            // encoded_authorization must be the Base64 of the UTF-8 text email:password.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(Email + ":" + Password)), (string)party["encoded_authorization"]);
        }

        [Fact]
        public void UploadSalesDataGSTSureFox_SubClassBySeriesAndLineNumbersPerInvoice()
        {
            string message = Upload(Returns.UploadSalesDataGSTSureFox);

            // Four lines are sent and SE703's GSTIN fails the server's check, so 4 − 1 = 3 are
            // taken. The failed line is still kept, with status invalid.
            Assert.Contains("3 lines taken, 1 failed", message);
            Assert.Contains("SE703 line 1: Invalid counter_party_gstin 27AABCR5678B1ZX", message);
            Assert.Equal(new[] { "SE701", "SE701", "Sz702", "SE703" }, Kept("70", "invoice_number"));
            Assert.Equal(new[] { "Invoice", "Invoice", "Debit Note", "Invoice" }, Kept("70", "document_subclass"));
            Assert.Equal(new[] { "1", "2", "1", "1" }, Kept("70", "line_number"));
            Assert.Equal(new[] { "Dressings", "Tablets", "Tablets", "Tablets" }, Kept("70", "item_details"));
        }

        [Fact]
        public void UploadSalesCrNoteDataGSTSureFox_SubClassBySign()
        {
            // Two notes are sent and one fails. adjusted_invoice_number ties the notes to the
            // sales invoices SE701 and SE703.
            Assert.Contains("1 lines taken, 1 failed", Upload(Returns.UploadSalesCrNoteDataGSTSureFox));

            Assert.Equal(new[] { "Credit Note", "Debit Note" }, Kept("80", "document_subclass"));
            Assert.Equal(new[] { "SE701", "SE703" }, Kept("80", "adjusted_invoice_number"));
        }

        [Fact]
        public void UploadPurchaseDataGSTSureFox_SubClassBySeries()
        {
            Assert.Contains("2 lines taken, 1 failed", Upload(Returns.UploadPurchaseDataGSTSureFox));

            Assert.Equal(new[] { "Invoice", "Credit Note", "Invoice" }, Kept("90", "document_subclass"));
        }

        [Fact]
        public void UploadPurCrNoteDataGSTSureFox_SubClassBySign()
        {
            Assert.Contains("1 lines taken, 1 failed", Upload(Returns.UploadPurCrNoteDataGSTSureFox));

            Assert.Equal(new[] { "Debit Note", "Credit Note" }, Kept("95", "document_subclass"));
        }

        [Fact]
        public void UploadDataGSTSureFox_BeforeRegistering_IsRefused()
        {
            int kept = GSTSure.Lines.Count;
            using (Dialogs dialogs = new Dialogs())
            {
                string message = Returns.UploadSalesDataGSTSureFox(From, Upto, ExecutableDir, "new@example.com", Password, "TESTCO");

                Assert.Contains("403", message);
                Assert.Equal("GSTSure_Upload: " + message, Assert.Single(dialogs.Messages));
            }
            // Nothing is kept because the server checks the authorization before it removes or
            // adds any line.
            Assert.Equal(kept, GSTSure.Lines.Count);
        }

        [Fact]
        public void GetTransactionGSTSure_ListsThePeriodsLines()
        {
            Upload(Returns.UploadSalesDataGSTSureFox);
            Upload(Returns.UploadSalesCrNoteDataGSTSureFox);
            DataSet all = null, invalid = null;
            Run(() => { all = Returns.GetTransactionGSTSure(From, Upto, ExecutableDir, "Sale", ""); return ""; });
            Run(() => { invalid = Returns.GetTransactionGSTSure(From, Upto, ExecutableDir, "Sale", "invalid"); return ""; });

            // Sorting on the number after the series makes this check independent of the order the
            // six lines come back in. The invalid list below is checked in the order it is
            // returned.
            Assert.Equal(new[] { "SE701", "SE701", "Sz702", "SE703", "SF801", "SF802" },
                all.Tables[0].Rows.Cast<DataRow>().Select(r => r["invoice_number"].ToString()).OrderBy(n => n.Substring(2)));
            Assert.Equal(new[] { "SE703", "SF802" }, invalid.Tables[0].Rows.Cast<DataRow>().Select(r => r["invoice_number"].ToString()));
        }

        [Fact]
        public void GetErrorTxnGSTSure_ListsTheFailedLines()
        {
            Upload(Returns.UploadPurchaseDataGSTSureFox);
            Upload(Returns.UploadPurCrNoteDataGSTSureFox);
            DataSet failed = null;
            Run(() => { failed = Returns.GetErrorTxnGSTSure(From, Upto, ExecutableDir, "Purchase"); return ""; });

            DataRow[] rows = failed.Tables[0].Rows.Cast<DataRow>().OrderBy(r => r["invoice_number"]).ToArray();
            Assert.Equal(new[] { "PE903", "PF952" }, rows.Select(r => r["invoice_number"].ToString()));
            Assert.Equal("Invalid counter_party_gstin 24AAGCM3456D1ZX", rows[0]["errors"]);
        }

        [Fact]
        public void DelTransactionGSTSure_DeletesOneInvoice()
        {
            Upload(Returns.UploadSalesDataGSTSureFox);

            // SE701 was kept as two lines, so both are deleted and the other invoices stay.
            Assert.Equal("2 lines of invoice SE701 deleted", Run(() => Returns.DelTransactionGSTSure(ExecutableDir, "SE701", "Sale")));
            Assert.Equal(new[] { "Sz702", "SE703" }, Kept("70", "invoice_number"));
        }

        [Fact]
        public void GetTransactionGSTSure_FailedLookUp_GivesAnEmptyDataSet()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                DataSet lines = Returns.GetTransactionGSTSure(From, Upto, @"C:\ERP\OTHERCO", "Sale", "");

                // The look-up for the other company's folder fails with a 404 shown once, and the
                // result is a DataSet with no tables.
                Assert.Empty(lines.Tables);
                Assert.Contains("404", Assert.Single(dialogs.Messages));
            }
        }
    }
}
