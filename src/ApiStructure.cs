/*
 * Plain property-only classes hold API response fields with no logic. Validation nests a result
 * that carries a token and its expiry. The other classes carry a code or status alongside a
 * result, message or ids.
 */
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SystemClass;
using GeneralClass;

namespace GSTReturns
{
    public class result
    {
        public string auth_token { get; set; }
        /// <summary>
        /// An int with no unit stated in this code.
        /// </summary>
        public int expiry { get; set; }
    }
    public class Validation
    {
        public string code { get; set; }
        public result result { get; set; }

    }
    public class KarvyResponse
    {
        public string status_cd { get; set; }
        public string message { get; set; }
        public string transid { get; set; }
        public string error_cd { get; set; }
    }

    public class GetTxnResponse
    {
        public string code { get; set; }
        /// <summary>
        /// Typed as a DataTable, so a tabular result arrives as rows and columns, not as a string.
        /// </summary>
        public DataTable result { get; set; }
    }

    public class DelTxnResponse
    {
        public string code { get; set; }
        public string result { get; set; }
    }
}
