using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using GeneralClass;
using Npgsql;
namespace SystemClass
{
    /// <summary>
    /// The ERP's data access. Every table and stored procedure, the FoxPro tables among them,
    /// stands in the one database that the host names here at start.
    /// </summary>
    public static class GlobalConnection
    {
        public static string ConnectionString = "";

        /// <summary>
        /// Runs the stored procedure with each field as a parameter of that name.
        /// </summary>
        public static void GetDataSet(DataSet ds, string ProcName, string[] fields, object[] values)
        {
            GetDataSet(ds, ProcName, fields, values, "", "");
        }
        /// <summary>
        /// Runs SQLString when one is given, else the procedure. ConString names the FoxPro
        /// folder; its tables stand in the same database, so the one connection serves it.
        /// </summary>
        public static void GetDataSet(DataSet ds, string ProcName, string[] fields, object[] values, string SQLString, string ConString)
        {
            using (NpgsqlConnection cn = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand())
            {
                cmd.Connection = cn;
                if (string.IsNullOrWhiteSpace(SQLString))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = ProcName;
                }
                else
                {
                    // FoxPro's logical words, spelled for this database.
                    cmd.CommandText = SQLString.Replace(".T.", "true").Replace(".F.", "false").Replace(".and.", "and").Replace(".or.", "or");
                }
                for (int i = 0; fields != null && i < fields.Length; i++)
                    cmd.Parameters.AddWithValue(fields[i], values[i]);
                new NpgsqlDataAdapter(cmd).Fill(ds);
            }
        }
    }

    /// <summary>
    /// The ERP's error messages and error log.
    /// </summary>
    public static class GlobalError
    {
        public static void Show(string message, string caption)
        {
            MessageBox.Show(message, caption);
        }
        /// <summary>
        /// Adds the error to ErrorLog.txt beside the executable, and shows the message when
        /// ShowMessage says so.
        /// </summary>
        public static void ErrorHandling(int ErrorNo, Exception exp, bool ShowMessage, string Message, string Module)
        {
            File.AppendAllText(Path.Combine(General.gblstrExecutableDir, "ErrorLog.txt"),
                DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " " + Module + " " + ErrorNo.ToString() + " : " + exp.ToString() + Environment.NewLine);
            if (ShowMessage)
                Show(Message, Module);
        }
    }
}
