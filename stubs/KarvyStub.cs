// Stand-in for Karvy's GST service (api.karvygst.com and api2.karvygst.com), which can't be
// reached here. A small HTTP server on loopback, written from GSTReturns' calls: it keeps the
// lines that it is sent under a new transid, checks each one, answers the invalid ones by transid,
// and keeps GSTR-3B requests per GSTIN and return period.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class KarvyStub
    {
        // Save path, GetData path, list name, and the line's GSTIN, document number and date fields.
        private static readonly string[][] Kinds =
        {
            new[] { "GSTR1SalesInvoice", "SalesInvoice", "salesinvoicelist", "CustomerGSTIN", "InvoiceNo", "InvoiceDate" },
            new[] { "GSTR1SalesCDN", "SalesCDN", "salescdnlist", "GSTIN", "RevisedDCNoteNo", "RevisedDCNoteDate" },
            new[] { "GSTR2PurchaseInvoice", "PurchaseInvoice", "PurchaseInvoicelist", "supplierGSTIN", "InvoiceNo", "invoiceDate" },
            new[] { "GSTR2PurchaseCDN", "PurchaseCDN", "PurchaseCDNlist", "GSTIN", "RevisedDCNoteNo", "RevisedDCNoteDate" },
        };
        private const string Codes = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public readonly int Port;
        /// <summary>The lines of each transid as they were sent, with validationError on those that failed.</summary>
        public readonly Dictionary<string, List<JObject>> Lines = new Dictionary<string, List<JObject>>();
        /// <summary>GSTR-3B requests by "GSTIN/return period".</summary>
        public readonly Dictionary<string, JObject> GSTR3B = new Dictionary<string, JObject>();
        public string LastTransid = "";

        public KarvyStub()
        {
            Port = Loopback.Serve(Handle);
        }

        private object Handle(Request request, ref int status)
        {
            string[] path = request.Path.Trim('/').Split('/');
            if (request.Header("emailid") == "" || request.Header("password") == "")
                return new { status_cd = "0", error_cd = "AUTH401", message = "Email id and password are required" };
            if (path[0] == "Save")
                return Save(Kinds.First(k => k[0] == path[1]), (JObject)request.Json());
            if (path[0] == "GetData")
                return GetData(Kinds.First(k => k[1] == path[1]), request.Query);
            if (request.Path == "/WebAPI/GSTR3BInvoice/GSTR3B")
                return SaveGSTR3B(request.Json());
            status = 404;
            return new { status_cd = "0", error_cd = "404", message = "No such call" };
        }

        private object Save(string[] kind, JObject body)
        {
            JArray list = body[kind[2]] as JArray;
            if (list == null)
                return new { status_cd = "0", error_cd = "REQ400", message = "No " + kind[2] + " in the request" };
            string transid = (Lines.Count + 1001).ToString();
            Lines[transid] = list.Cast<JObject>().Select(line => Check(kind, (JObject)line.DeepClone())).ToList();
            LastTransid = transid;
            return new { status_cd = "1", message = list.Count + " lines received", transid = transid };
        }

        private static JObject Check(string[] kind, JObject line)
        {
            List<string> errors = new List<string>();
            string gstin = Field(line, kind[3]), number = Field(line, kind[4]), date = Field(line, kind[5]);
            DateTime day;
            if (gstin != "" && !IsGSTIN(gstin))
                errors.Add("Invalid GSTIN " + gstin);
            if (number == "" || number.Length > 16)
                errors.Add("Document number must have 1 to 16 characters");
            if (!DateTime.TryParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
                errors.Add("Document date must be dd/MM/yyyy");
            if (errors.Count > 0)
                line["validationError"] = string.Join("; ", errors);
            return line;
        }

        /// <summary>State code, PAN, entity number, 'Z', and the mod-36 check character.</summary>
        public static bool IsGSTIN(string gstin)
        {
            if (!Regex.IsMatch(gstin, "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][1-9A-Z]Z[0-9A-Z]$"))
                return false;
            int sum = 0;
            for (int i = 0; i < 14; i++)
            {
                int product = Codes.IndexOf(gstin[i]) * (i % 2 == 0 ? 1 : 2);
                sum += product / 36 + product % 36;
            }
            return gstin[14] == Codes[(36 - sum % 36) % 36];
        }

        private static string Field(JObject line, string name)
        {
            JToken value = line.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return value == null || value.Type == JTokenType.Null ? "" : value.ToString().Trim();
        }

        private object GetData(string[] kind, Dictionary<string, string> args)
        {
            List<JObject> lines;
            if (!Lines.TryGetValue(args["transid"], out lines))
                lines = new List<JObject>();
            bool invalid = args.ContainsKey("type") && args["type"] == "invalid";
            return new JObject { { kind[2], new JArray(lines.Where(l => (l["validationError"] != null) == invalid)) } };
        }

        private object SaveGSTR3B(JToken body)
        {
            List<JObject> requests = body.SelectTokens("$..gstr3bRequestList[*]").Cast<JObject>().ToList();
            foreach (JObject request in requests)
                GSTR3B[Field(request, "gstin") + "/" + Field(request, "ret_period")] = request;
            return requests.Count == 0 ? new { status_cd = "0", error_cd = "REQ400", message = "No gstr3bRequestList in the request" }
                : (object)new { status_cd = "1", message = "GSTR-3B saved for " + requests.Count + " return(s)" };
        }
    }
}
