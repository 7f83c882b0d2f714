// Stand-in for GSTSure (partners.taxngo.in), which can't be reached here. A small HTTP server on
// loopback, written from GSTReturns' calls: it gives auth tokens, registers parties, keeps the
// lines that a registered party uploads with the outcome of their check, lists them by date range
// and deletes an invoice's lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class GSTSureStub
    {
        public readonly int Port;
        /// <summary>Registered parties by GSTIN, as sent.</summary>
        public readonly Dictionary<string, JObject> Parties = new Dictionary<string, JObject>();
        /// <summary>Uploaded lines as sent, each with its status ("valid" or "invalid") and errors.</summary>
        public readonly List<JObject> Lines = new List<JObject>();
        private readonly HashSet<string> tokens = new HashSet<string>();

        public GSTSureStub()
        {
            Port = Loopback.Serve(Handle);
        }

        private object Handle(Request request, ref int status)
        {
            string path = request.Path;
            if (path == "/hitasp/api/v1/authenticate/validate_client.json")
            {
                if (request.Header("client-id") == "" || request.Header("client-secret") == "")
                    return new { code = "401", message = "client-id and client-secret are required" };
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                return new { code = "200", result = new { auth_token = token, expiry = 3600 } };
            }
            if (!tokens.Contains(request.Header("auth-token")))
            {
                status = 401;
                return new { code = "401", message = "Unknown auth-token" };
            }
            if (path == "/hita/parties/create_party.json")
            {
                JObject party = (JObject)request.Json()["party"];
                Parties[(string)party["gstin"]] = party;
                return new { code = "200", message = "Party " + party["gstin"] + " registered" };
            }
            if (path == "/hitasp/api/v1/txn_upload/upload_data.json")
                return Upload((JArray)request.Json(), request.Header("encoded-authorization"), ref status);
            Dictionary<string, string> args = request.Query;
            if (!Parties.ContainsKey(args["gstin"]))
            {
                status = 404;
                return new { code = "404", message = "No party " + args["gstin"] };
            }
            if (path == "/hitasp/api/v1/gstr/get_txns_by_date_range.json")
                return new { code = "200", result = Find(args, args["txn_type"]).Where(l => args["status"] == "" || (string)l["status"] == args["status"]) };
            if (path == "/hitasp/api/v1/gstr/error_txns_by_date_range.json")
                return new { code = "200", result = Find(args, args["doc_class"]).Where(l => (string)l["status"] == "invalid") };
            if (path == "/hitasp/api/v1/gstr/delete_txns.json" && request.Method == "DELETE")
            {
                int removed = Lines.RemoveAll(l => Is(l, args["gstin"], args["doc_class"]) && (string)l["invoice_number"] == args["inv_number"]);
                return new { code = "200", result = removed + " lines of invoice " + args["inv_number"] + " deleted" };
            }
            status = 404;
            return new { code = "404", message = "No such call" };
        }

        private object Upload(JArray lines, string authorization, ref int status)
        {
            if (!Parties.Values.Any(p => (string)p["encoded_authorization"] == authorization))
            {
                status = 403;
                return new { code = "403", message = "No party is registered with this encoded-authorization" };
            }
            // An invoice sent again replaces the lines that were kept for it.
            HashSet<string> invoices = new HashSet<string>(lines.Select(Invoice));
            Lines.RemoveAll(l => invoices.Contains(Invoice(l)));
            List<string> failed = new List<string>();
            foreach (JObject line in lines.Cast<JObject>())
            {
                List<string> errors = new List<string>();
                string gstin = (string)line["counter_party_gstin"] ?? "";
                decimal taxable;
                if (gstin != "" && !KarvyStub.IsGSTIN(gstin))
                    errors.Add("Invalid counter_party_gstin " + gstin);
                if (Date(line) == null)
                    errors.Add("invoice_date must be dd/MM/yyyy");
                if (!decimal.TryParse((string)line["taxable_value"], NumberStyles.Number, CultureInfo.InvariantCulture, out taxable))
                    errors.Add("taxable_value must be a number");
                line["status"] = errors.Count == 0 ? "valid" : "invalid";
                line["errors"] = string.Join("; ", errors);
                if (errors.Count > 0)
                    failed.Add(line["invoice_number"] + " line " + line["line_number"] + ": " + line["errors"]);
                Lines.Add(line);
            }
            return new { code = "200", message = (lines.Count - failed.Count) + " lines taken, " + failed.Count + " failed", failed = failed };
        }

        private IEnumerable<JObject> Find(Dictionary<string, string> args, string docClass)
        {
            DateTime from = DateTime.ParseExact(args["from_date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime upto = DateTime.ParseExact(args["to_date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return Lines.Where(l => Is(l, args["gstin"], docClass) && Date(l) >= from && Date(l) <= upto).ToList();
        }

        private static bool Is(JObject line, string gstin, string docClass)
        {
            return (string)line["taxpayer_gstin"] == gstin && (docClass == "" || (string)line["document_class"] == docClass);
        }

        private static string Invoice(JToken line)
        {
            return line["taxpayer_gstin"] + "/" + line["document_class"] + "/" + line["invoice_number"];
        }

        private static DateTime? Date(JObject line)
        {
            DateTime day;
            return DateTime.TryParseExact((string)line["invoice_date"] ?? "", "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out day)
                ? day : (DateTime?)null;
        }
    }
}
