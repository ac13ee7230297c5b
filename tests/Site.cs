using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;

// Talks HTTP to the site that run.sh started, as a browser with its own cookie jar.
public class Site
{
    /// <summary>
    /// Four levels up from the build output folder, the directory that holds src and run.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../.."));
    readonly HttpClient http;

    public Site(string address = "https://localhost:44304")
    {
        // The callback accepts every certificate, so the local HTTPS certificate needs no trust
        // setup. Each Site has its own cookies, so each acts as a separate browser session.
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), ServerCertificateCustomValidationCallback = (m, c, ch, e) => true };
        http = new HttpClient(handler) { BaseAddress = new System.Uri(address) };
    }

    // The address the last request ended on, after redirects, and the page it answered.
    public string Url, Page;

    public string Get(string url) => Read(http.GetAsync(url).Result);

    public string Post(string url, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields are name/value pairs, and an odd count throws.
        for (int i = 0; i < fields.Length; i += 2) form.Add(new(fields[i], fields[i + 1]));
        return Send(url, new FormUrlEncodedContent(form));
    }

    public string Send(string url, HttpContent content)
    {
        return Read(http.PostAsync(url, content).Result);
    }

    string Read(HttpResponseMessage response)
    {
        // After redirects, RequestMessage is the last request sent, so Url is the final address.
        Url = response.RequestMessage.RequestUri.PathAndQuery;
        return Page = response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Seeded from the clock so names from earlier runs, still in the database, aren't reused.
    /// Incremented atomically because xUnit runs test classes in parallel.
    /// </summary>
    static long unique = System.DateTime.Now.Ticks;
    public static string Unique() => System.Threading.Interlocked.Increment(ref unique).ToString();
    public static string NewEmail() => "u" + Unique() + "@x.org";

    // An admin added as the README says, signed in.
    public static Site Admin()
    {
        string name = "admin" + Unique();
        Sql("INSERT INTO Admin VALUES ('" + name + "', 'secret')");
        var admin = new Site();
        admin.Post("/Home/login_register", "email", name, "password", "secret");
        return admin;
    }

    public Site RegisterNgo(string email)
    {
        Post("/Home/form_register_NGO", "name", "Helpers", "desig", "Head", "contactperson", "Ann", "address", "Lahore",
            "email", email, "mobile", "03001234567", "tel", "0421234567", "pass", "p1", "confirmpass", "p1");
        return this;
    }

    // A new NGO, activated by the admin and signed in.
    public static Site ActiveNgo(Site admin, string email)
    {
        var ngo = new Site().RegisterNgo(email);
        admin.Get("/Admin/enableNgoAccount?ngoEmail=" + email);
        ngo.Post("/Home/login_register", "email", email, "password", "p1");
        return ngo;
    }

    // Posts the event form of Ngo/CreateNewEvent or Ngo/EditEvent, with an image unless event_image is among the fields; fields replace the defaults.
    public string SendEvent(string url, params string[] fields)
    {
        var values = new Dictionary<string, string> { ["event_title"] = "Tree Day", ["event_desc"] = "Plant trees", ["event_address"] = "Park",
            ["location_lat"] = "31.52", ["location_long"] = "74.35", ["event_date"] = "2027-01-05", ["event_time"] = "10:30",
            ["event_duration"] = "3", ["event_type"] = "Health", ["people_required"] = "5" };
        // Given fields overwrite defaults, and a repeated name keeps its last value.
        for (int i = 0; i < fields.Length; i += 2) values[fields[i]] = fields[i + 1];
        var form = new MultipartFormDataContent();
        // Naming event_image removes it from the values, so its value is never sent and no file
        // part is added.
        bool image = !values.Remove("event_image");
        foreach (var field in values) form.Add(new StringContent(field.Value), field.Key);
        if (image) form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "event_image", "pic.png");
        return Send(url, form);
    }

    // Creates an event through Ngo/CreateNewEvent and returns its id, read from the suggestions it lands on.
    public string CreateEvent(params string[] fields)
    {
        SendEvent("/Ngo/CreateNewEvent", fields);
        // The id is whatever follows the last '=' in the landing URL, so a URL ending in
        // eventID=17 gives "17".
        return Url.Split('=').Last();
    }

    // Registers a volunteer at a location and returns its id.
    public string RegisterVolunteer(string email, string interest = "Health", string latitude = "31.52", string longitude = "74.35")
    {
        Post("/Home/form_register_Volun", "first_name", "Vee", "last_name", "Ola", "dob", "2000-01-01", "gender", "Female", "cnic", "123",
            "email", email, "interests", interest, "telephone", "0421234567", "mobile", "03001234567", "address", "Here", "password", "v1", "confirmpass", "v1");
        string id = Url.Split('=').Last();
        Post("/Volunteer/selectLocation", "volunteerID", id, "locationLat", latitude, "locationLong", longitude);
        return id;
    }

    // What sqlite3 prints for a statement on the site's database.
    public static string Sql(string sql)
    {
        // The statement is wrapped in double quotes, so string literals in it must use single
        // quotes. The timeout waits up to 10 seconds on a database locked by the running site.
        var p = Process.Start(new ProcessStartInfo("sqlite3", "-cmd \".timeout 10000\" " + Path.Combine(Root, "src/Charityyy/App_Data/charity.db") + " \"" + sql + "\"") { RedirectStandardOutput = true });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Trim();
    }

    // The last mail the local SMTP server received for an address.
    public static string MailTo(string email) =>
        File.ReadAllText(Path.Combine(Root, "run/mail.log")).Split("MESSAGE FOLLOWS").Last(m => m.Contains("To: " + email));
}
