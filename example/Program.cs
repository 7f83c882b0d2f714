// The example host does the ERP's part and no more: it points the library at the database, sets
// the executable folder, starts the Karvy stand-in and routes Karvy's addresses to it, uploads the
// sample company's sales of August 2017 from its FoxPro bills, and prints what comes back.
using System;
using GeneralClass;
using Stubs;
using SystemClass;

namespace Example
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            GlobalConnection.ConnectionString = "Host=127.0.0.1;Username=gst;Password=gst;Database=gst";
            General.gblstrExecutableDir = AppDomain.CurrentDomain.BaseDirectory;
            KarvyStub karvy = new KarvyStub();
            Loopback.Route("https://api.karvygst.com/", karvy.Port);
            Loopback.Route("https://api2.karvygst.com/", karvy.Port);

            string errors = new GSTReturns.GSTReturns().UploadSalesFox(new DateTime(2017, 8, 1), new DateTime(2017, 8, 31),
                @"C:\ERP\SAMPLE", "accounts@example.com", "secret", "SAMPLE");

            Console.WriteLine("Karvy took " + karvy.Lines[karvy.LastTransid].Count + " lines under transid " + karvy.LastTransid + ".");
            Console.WriteLine(errors == "" ? "No errors." : "Errors:" + Environment.NewLine + errors);
        }
    }
}
