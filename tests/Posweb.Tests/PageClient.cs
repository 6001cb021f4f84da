// Drives the Document Report page as a browser does: GET, then form posts carrying the page's fields and session cookie.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Posweb.Tests
{
    /// <summary>
    /// Holds one browser session, because the cookie-carrying HttpClient is kept for the life of
    /// the client; a new PageClient starts a new session. Get must come first, since Post builds
    /// its form from the fields that Load collected from the last page.
    /// </summary>
    public class PageClient
    {
        public const string Url = "http://127.0.0.1:8080/mpos/Reports/newProductTransferReceiveReport.aspx";

        /// <summary>
        /// The cookie container sends the session cookie set by the first response with every later
        /// request from this client.
        /// </summary>
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        /// <summary>
        /// Rebuilt only when a response contains __VIEWSTATE, so after an export download the
        /// fields of the last real page stay ready for the next post.
        /// </summary>
        private Dictionary<string, string> fields = new Dictionary<string, string>();

        /// <summary>
        /// The body of the last response, which after an export is the file's text rather than the
        /// page.
        /// </summary>
        public string Html { get; private set; }
        public HttpResponseMessage Response { get; private set; }

        public PageClient Get(string query = "")
        {
            // The query is appended unchanged, e.g. "?page=1"; the call blocks on .Result.
            return Load(http.GetAsync(Url + query).Result);
        }

        // Posts the form back as the browser does for a list's change (target) or a button's click.
        public PageClient Post(string target, params (string Name, string Value)[] changes)
        {
            // Works on a copy, so the stored fields change only through Load. A button click posts
            // an empty __EVENTTARGET and its own name, while a list change names the list as the
            // target.
            var form = new Dictionary<string, string>(fields) { ["__EVENTTARGET"] = target == "btnReport" ? "" : target };
            if (target == "btnReport") { form["btnReport"] = "report"; }
            // Changes override the copied fields, e.g. ("ddListMaterialGroup", "1") replaces the
            // group the page last showed.
            foreach (var (name, value) in changes) { form[name] = value; }
            return Load(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
        }

        // Chooses the report's settings, presses the report button and returns the report table's rows.
        public List<string[]> Report(params (string Name, string Value)[] changes)
        {
            Post("btnReport", changes);
            // Fails the test as soon as the page shows any error text, before the rows are read.
            Assert.Equal("", Text("lbError"));
            return Rows();
        }

        private PageClient Load(HttpResponseMessage response)
        {
            Response = response;
            Html = response.Content.ReadAsStringAsync().Result;
            // Export responses carry no __VIEWSTATE, so they leave fields as they were.
            if (!Html.Contains("__VIEWSTATE")) { return this; }
            fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input ([^>]*)>"))
            {
                string type = Attribute(input.Value, "type"), name = Attribute(input.Value, "name");
                // Only hidden and text inputs and the checked radio are posted, and disabled ones
                // are skipped, as a browser does; an input with no value posts "".
                bool posted = type == "hidden" || type == "text" || (type == "radio" && input.Value.Contains("checked"));
                if (posted && !input.Value.Contains("disabled")) { fields[name] = Attribute(input.Value, "value") ?? ""; }
            }
            foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]+)\"", RegexOptions.Singleline))
            {
                var options = Options(select.Groups[1].Value);
                var chosen = Regex.Match(Select(select.Groups[1].Value), "<option selected=\"selected\" value=\"([^\"]*)\"");
                // Falls back to the first option when none is marked selected, and to "" for an
                // empty list, because the default tuple's Value is null.
                fields[select.Groups[1].Value] = chosen.Success ? WebUtility.HtmlDecode(chosen.Groups[1].Value) : options.FirstOrDefault().Value ?? "";
            }
            return this;
        }

        /// <summary>
        /// False for any control the page did not render, e.g. ddListToInventory before a document
        /// type that shows it.
        /// </summary>
        public bool Has(string id) => Html.Contains("id=\"" + id + "\"");

        /// <summary>
        /// Returns "" both for an empty span and for a span that is absent, since a failed match's
        /// group value is "".
        /// </summary>
        public string Text(string id) => WebUtility.HtmlDecode(Regex.Match(Html, "<span id=\"" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline).Groups[1].Value);

        /// <summary>
        /// Null when the field was not collected, e.g. an unchecked radio or a disabled input.
        /// </summary>
        public string Value(string name) => fields.TryGetValue(name, out string value) ? value : null;

        public List<(string Value, string Text)> Options(string name) =>
            Regex.Matches(Select(name), "<option (?:selected=\"selected\" )?value=\"([^\"]*)\">([^<]*)</option>")
                .Select(m => (WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value))).ToList();

        public List<string> Texts(string name) => Options(name).Select(o => o.Text).ToList();

        // The report table's rows (header first), each as its cells' texts; a bold row's first cell starts with "*".
        public List<string[]> Rows()
        {
            // Takes the text only as far as the first closing div after the opening tag.
            string report = Regex.Match(Html, "<div id=\"showReport\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(report, "<tr([^>]*)>(.*?)</tr>", RegexOptions.Singleline).Select(row =>
            {
                var cells = Regex.Matches(row.Groups[2].Value, "<t[hd][^>]*>(.*?)</t[hd]>", RegexOptions.Singleline)
                    .Select(cell => WebUtility.HtmlDecode(cell.Groups[1].Value)).ToArray();
                // Only rows styled bold are marked, so a total row with an empty first cell reads
                // as "*".
                if (row.Groups[1].Value.Contains("font-weight:bold")) { cells[0] = "*" + cells[0]; }
                return cells;
            }).ToList();
        }

        /// <summary>
        /// "" when the select is absent, which makes Options return an empty list.
        /// </summary>
        private string Select(string name) =>
            Regex.Match(Html, "<select name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;

        private static string Attribute(string tag, string name)
        {
            // The word boundary keeps a longer attribute name that ends in the given name from
            // matching; the value is HTML-decoded.
            var match = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }
    }

    // The site's database, reached with the mariadb client as the site's own user.
    public static class Database
    {
        /// <summary>
        /// Pipes the SQL to the client's standard input. Reading standard error to its end before
        /// WaitForExit keeps a full error pipe from blocking the process, and any error text
        /// becomes the assertion message.
        /// </summary>
        public static void Run(string sql)
        {
            var start = new ProcessStartInfo("mariadb", "--default-character-set=utf8mb4 -h 127.0.0.1 -u posweb -pposweb posweb")
            {
                RedirectStandardInput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            using var process = Process.Start(start);
            process.StandardInput.Write(sql);
            process.StandardInput.Close();
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, error);
        }

        // Loads the tests' own data (tests/data.sql) in place of whatever the database held.
        public static void Load()
        {
            Run(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "data.sql")));
        }

        // Sets the shop's report feature (ReportFeatureSetting 40222); 0 removes it.
        public static void Feature(int reportTypeId)
        {
            // Always deletes first, so at most one row for the item remains; the id is written
            // into the SQL as an integer.
            Run("DELETE FROM ReportFeatureSetting WHERE PermissionItemID = 40222;" +
                (reportTypeId == 0 ? "" : "INSERT INTO ReportFeatureSetting VALUES (40222, " + reportTypeId + ");"));
        }
    }

    public class DataFixture
    {
        /// <summary>
        /// Constructed once for the "page" collection, so the data is reloaded before its first
        /// test and not between tests.
        /// </summary>
        public DataFixture() { Database.Load(); }
    }

    /// <summary>
    /// Together with the assembly's disabled parallelization, tests in this collection run one at a
    /// time over the same database.
    /// </summary>
    [CollectionDefinition("page")]
    public class PageCollection : ICollectionFixture<DataFixture> { }
}
