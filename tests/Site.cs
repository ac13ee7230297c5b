using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;

// Talks HTTP to the site that run.sh started, as a browser with its own cookie jar.
public class Site
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../.."));
    readonly HttpClient http;

    public Site(string address = "https://localhost:44304")
    {
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), ServerCertificateCustomValidationCallback = (m, c, ch, e) => true };
        http = new HttpClient(handler) { BaseAddress = new System.Uri(address) };
    }

    public string Get(string url) => http.GetStringAsync(url).Result;

    public string Post(string url, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < fields.Length; i += 2) form.Add(new(fields[i], fields[i + 1]));
        return Send(url, new FormUrlEncodedContent(form));
    }

    public string Send(string url, HttpContent content)
    {
        var response = http.PostAsync(url, content).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    // What sqlite3 prints for a statement on the site's database.
    public static string Sql(string sql)
    {
        var p = Process.Start(new ProcessStartInfo("sqlite3", Path.Combine(Root, "src/Charityyy/App_Data/charity.db") + " \"" + sql + "\"") { RedirectStandardOutput = true });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }

    // Every mail the local SMTP server received.
    public static string Mail() => File.ReadAllText(Path.Combine(Root, "run/mail.log"));
}
