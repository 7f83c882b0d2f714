/*
 * Tests the GSTR-1 CSV export from start to finish. Each test opens a Dialogs scope, runs
 * GenerateCSVR1 or GenerateCSVR1Fox over one month, then reads the written files back through
 * dialogs.Lines and checks dialogs.Messages. Expected rows are whole CSV lines after the header,
 * so any change to column order, number format or date format breaks them.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace GSTReturns.Tests
{
    /// <summary>GSTR-1 CSV files, from the procedures and from the FoxPro bills (August 2017).</summary>
    public class CsvTests : TestBase
    {
        /// <summary>
        /// These are the six section files, in the order the success message lists them.
        /// </summary>
        private static readonly string[] Files = { "b2b.csv", "b2cl.csv", "b2cs.csv", "cdnr.csv", "cdnur.csv", "hsn.csv" };

        [Fact]
        public void GenerateCSVR1_WritesTheSixFilesAndNamesThem()
        {
            using (Dialogs dialogs = new Dialogs("csv-r1"))
            {
                Returns.GenerateCSVR1("GS", Day(2017, 8, 1), Day(2017, 8, 31), 1, 1);

                Assert.All(Files, f => Assert.True(File.Exists(Path.Combine(dialogs.Folder, f)), f));
                Assert.Contains("b2b.csv, b2cl.csv, b2cs.csv, cdnr.csv, cdnur.csv, hsn.csv is Generated", Assert.Single(dialogs.Messages));
                // The note's own number, its two lines at one rate merged.
                Assert.Equal("27AABCR5678B1ZC,A1,05-Aug-17,CN1,20-Aug-17,C,01-Sales Return,27-Maharashtra,336,12,300,0,N", dialogs.Lines("cdnr.csv")[1]);
                // The file holds the header plus one row: the note's lines at 12% merge into
                // taxable 300 and value 336, that is 300 × 1.12.
                Assert.Equal(2, dialogs.Lines("cdnr.csv").Length);
                // The note value 280000 is 250000 × 1.12, and the row carries type B2CL, matching
                // A2's row in b2cl.csv.
                Assert.Equal("B2CL,CN2,21-Aug-17,C,A2,06-Aug-17,01-Sales Return,29-Karnataka,280000,12,250000,0,N", dialogs.Lines("cdnur.csv")[1]);
                // The HSN value is taxable plus IGST, CGST and SGST: 327500 + 40500 + 150 + 150 =
                // 368300, and 100 + 0 + 2.5 + 2.5 = 105.0.
                Assert.Equal(new[] { "3004,Goods,NOS-NUMBERS,0,368300,327500,40500,150,150,", "3005,Goods,NOS-NUMBERS,0,105.0,100,0,2.5,2.5," },
                    dialogs.Lines("hsn.csv").Skip(1));
            }
        }

        [Fact]
        public void GenerateCSVR1_SortsInvoicesAndTakesSmallNotesOffB2cs()
        {
            using (Dialogs dialogs = new Dialogs("csv-r1-rules"))
            {
                // In the b2b rows below, the invoice value repeats on each rate row: 1500 × 1.12 +
                // 100 × 1.05 = 1680 + 105 = 1785.
                Returns.GenerateCSVR1("GS", Day(2017, 8, 1), Day(2017, 8, 31), 1, 1);

                // Registered: one row per invoice and rate.
                Assert.Equal(new[] { "27AABCR5678B1ZC,A1,05-Aug-17,1785,27-Maharashtra,N,Regular,,12,1500,,",
                    "27AABCR5678B1ZC,A1,05-Aug-17,1785,27-Maharashtra,N,Regular,,5.0,100,," }, dialogs.Lines("b2b.csv").Skip(1));
                // Unregistered inter-state over 250000.
                Assert.Equal(new[] { "A2,06-Aug-17,336000,29-Karnataka,12,300000,," }, dialogs.Lines("b2cl.csv").Skip(1));
                // The rest by state and rate; the small note CN3 (200) comes off 27 at 12%.
                Assert.Equal(new[] { "OE,27-Maharashtra,12,800,,,", "OE,24-Gujarat,18,25000,,," }, dialogs.Lines("b2cs.csv").Skip(1));
            }
        }

        [Fact]
        public void GenerateCSVR1Fox_WritesTheSixFilesFromTheBills()
        {
            using (Dialogs dialogs = new Dialogs("csv-r1-fox"))
            {
                Returns.GenerateCSVR1Fox(Day(2017, 8, 1), Day(2017, 8, 31), ExecutableDir, "TESTCO");

                Assert.All(Files, f => Assert.True(File.Exists(Path.Combine(dialogs.Folder, f)), f));
                Assert.Contains("is Generated", Assert.Single(dialogs.Messages));
                // The dates here carry a four-digit year, and SA101's value 1645 is 500 × 1.05 +
                // 1000 × 1.12 = 525 + 1120.
                Assert.Equal(new[] { "27AABCR5678B1ZC,SA101,05-Aug-2017,1645,27-Maharashtra,N,Regular,,5.0,500,,",
                    "27AABCR5678B1ZC,SA101,05-Aug-2017,1645,27-Maharashtra,N,Regular,,12,1000,," }, dialogs.Lines("b2b.csv").Skip(1));
                Assert.Equal(new[] { "SA102,06-Aug-2017,336000,29-Karnataka,12,300000,,," }, dialogs.Lines("b2cl.csv").Skip(1));
                Assert.Equal(new[] { "OE,27-Maharashtra,12,900,,," }, dialogs.Lines("b2cs.csv").Skip(1));
                // Note SR201 against SA101 has 200 taxable at 12%, which gives the value 224.
                Assert.Equal(new[] { "27AABCR5678B1ZC,SA101,05-Aug-2017,SR201,20-Aug-2017,C,01-Sales Return,27-Maharashtra,224,12,200,,N" },
                    dialogs.Lines("cdnr.csv").Skip(1));
                // The quantities come from the bills here (4 and 115), and the values check as 500
                // + 12.5 + 12.5 = 525.0 and 302000 + 36000 + 120 + 120 = 338240.
                Assert.Equal(new[] { "3005,Drugs & Medicines,NOS-NUMBERS,4,525.0,500,0,12.5,12.5,",
                    "3004,Drugs & Medicines,NOS-NUMBERS,115,338240,302000,36000,120,120," }, dialogs.Lines("hsn.csv").Skip(1));
            }
        }

        [Fact]
        public void GenerateCSVR1_CancelledFolderWritesNothing()
        {
            // A Dialogs scope with no folder name is the case this test calls a cancelled folder.
            // Neither generator may then show any message, not even its "is Generated" notice.
            using (Dialogs dialogs = new Dialogs())
            {
                Returns.GenerateCSVR1("GS", Day(2017, 8, 1), Day(2017, 8, 31), 1, 1);
                Returns.GenerateCSVR1Fox(Day(2017, 8, 1), Day(2017, 8, 31), ExecutableDir, "TESTCO");

                Assert.Empty(dialogs.Messages);
            }
        }
    }
}
