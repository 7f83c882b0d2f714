using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GeneralClass;
using Npgsql;
using Stubs;
using SystemClass;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GSTReturns.Tests
{
    /// <summary>
    /// Every test runs on the database gst_test, loaded once from the shipped schema and data.sql,
    /// with the program's globals set as the host sets them.
    /// </summary>
    public abstract class TestBase
    {
        public const string Connection = "Host=127.0.0.1;Username=gst;Password=gst;Database=gst_test";
        /// <summary>The company master folder and the data folder of the tests' company.</summary>
        public const string ExecutableDir = @"C:\ERP\TESTCO";
        protected static readonly string Dir = Path.Combine(Path.GetTempPath(), "gst-tests");
        private static bool loaded;
        /// <summary>The Karvy stand-in, where the code's Karvy addresses lead.</summary>
        protected static readonly KarvyStub Karvy = StartKarvy();
        /// <summary>The GSTSure stand-in, where the code's GSTSure address leads.</summary>
        protected static readonly GSTSureStub GSTSure = StartGSTSure();

        protected readonly GSTReturns Returns = new GSTReturns();

        protected TestBase()
        {
            GlobalConnection.ConnectionString = Connection;
            Directory.CreateDirectory(Dir);
            General.gblstrExecutableDir = Dir;
            if (loaded)
                return;
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            using (NpgsqlConnection cn = new NpgsqlConnection(Connection))
            using (NpgsqlCommand cmd = new NpgsqlCommand("drop schema public cascade; create schema public; "
                + File.ReadAllText(Path.Combine(bin, "schema.sql")) + File.ReadAllText(Path.Combine(bin, "data.sql")), cn))
            {
                cn.Open();
                cmd.ExecuteNonQuery();
            }
            loaded = true;
        }

        private static KarvyStub StartKarvy()
        {
            KarvyStub karvy = new KarvyStub();
            Loopback.Route("https://api.karvygst.com/", karvy.Port);
            Loopback.Route("https://api2.karvygst.com/", karvy.Port);
            return karvy;
        }

        private static GSTSureStub StartGSTSure()
        {
            GSTSureStub gstSure = new GSTSureStub();
            Loopback.Route("https://partners.taxngo.in/", gstSure.Port);
            return gstSure;
        }

        protected static DateTime Day(int year, int month, int day)
        {
            return new DateTime(year, month, day);
        }
    }

    /// <summary>
    /// Answers the dialogs that a job opens on this thread, as a user would: each message box is
    /// read and closed with OK, the folder dialog picks Folder (under the Desktop) or is
    /// cancelled, and the Save As dialog is cancelled.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public readonly string Folder;
        private readonly Timer timer = new Timer { Interval = 100 };

        public Dialogs(string folderName = null)
        {
            if (folderName != null)
            {
                Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), folderName);
                if (Directory.Exists(Folder))
                    Directory.Delete(Folder, true);
                Directory.CreateDirectory(Folder);
            }
            timer.Tick += delegate { Answer(); };
            timer.Start();
        }

        private void Answer()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.Text == "Browse For Folder" && Folder != null)
                {
                    TreeView tree = Controls(form).OfType<TreeView>().First();
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == Path.GetFileName(Folder));
                    Click(form, "OK");
                }
                else if (form.Text == "Browse For Folder" || form.Text == "Save As")
                    Click(form, "Cancel");
                else
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                    Click(form, "OK");
                }
            }
        }

        private static void Click(Form form, string button)
        {
            Controls(form).OfType<Button>().First(b => b.Text == button).PerformClick();
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Controls(child))
                    yield return grandchild;
            }
        }

        public string[] Lines(string file)
        {
            return File.ReadAllLines(Path.Combine(Folder, file));
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
