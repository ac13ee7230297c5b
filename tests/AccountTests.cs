/*
 * Drives the running site over HTTP through Site sessions to check sign-in, registration, password
 * reminders and admin moderation of NGO and volunteer accounts. Each test makes fresh addresses
 * with Site.NewEmail, so tests do not collide in the shared database. Results are read from
 * returned pages, from the SQLite file through Site.Sql and from the mail log through Site.MailTo.
 * New accounts stay pending until an admin session enables them.
 */
using Xunit;

public class AccountTests
{
    [Fact]
    public void sign_in_refuses_pending_banned_and_wrong_password_and_signs_out()
    {
        // Site.Admin inserts an Admin row through sqlite3 and signs in with it; admins land on
        // their profile after the shared login form.
        var admin = Site.Admin();
        Assert.Equal("/Admin/adminProfile", admin.Url);

        string email = Site.NewEmail();
        var volunteer = new Site();
        volunteer.RegisterVolunteer(email);
        // A new volunteer is pending, so even the correct password is refused until an admin
        // enables the account.
        Assert.Contains("Account not verified yet", volunteer.Post("/Home/login_register", "email", email, "password", "v1"));
        admin.Get("/Admin/enableVolunteerAccount?volunteerEmail=" + email);
        volunteer.Post("/Home/login_register", "email", email, "password", "v1");
        Assert.Equal("/Volunteer/volunteerProfile", volunteer.Url);
        // Vee is the first name RegisterVolunteer submits, so finding it proves the session is
        // signed in as this volunteer.
        Assert.Contains("Vee", volunteer.Get("/Volunteer/editPRofile"));
        Assert.Contains("Invalid username or password", volunteer.Post("/Home/login_register", "email", email, "password", "wrong"));
        volunteer.Get("/Home/Logout");
        // After logout the same cookie jar no longer reaches the profile data, and the protected
        // profile page redirects to the login form.
        Assert.DoesNotContain("Vee", volunteer.Get("/Volunteer/editPRofile"));
        volunteer.Get("/Volunteer/volunteerProfile");
        Assert.Equal("/Home/login_register", volunteer.Url);
        admin.Get("/Admin/banVolunteerccount?volunteerEmail=" + email);
        Assert.Contains("Account banned", volunteer.Post("/Home/login_register", "email", email, "password", "v1"));
    }

    [Fact]
    public void NGO_registers_as_pending_once_with_matching_passwords()
    {
        string email = Site.NewEmail();
        var ngo = new Site();
        Assert.Contains("Account Created", ngo.RegisterNgo(email).Page);
        Assert.Equal("pending", Site.Sql("SELECT account_status FROM NonProfitOrganization WHERE email = '" + email + "'"));
        Assert.Contains("Email already exists", ngo.RegisterNgo(email).Page);
        // Password and confirmation differ ("a" vs "b"), which is refused and no account is made.
        Assert.Contains("Not Created", ngo.Post("/Home/form_register_NGO", "email", Site.NewEmail(), "mobile", "1", "tel", "1", "pass", "a", "confirmpass", "b"));
    }

    [Fact]
    public void volunteer_registers_and_picks_a_location()
    {
        var site = new Site();
        string id = site.RegisterVolunteer(Site.NewEmail(), latitude: "31.5", longitude: "74.25");
        // RegisterVolunteer's last request posts the chosen location, and the session ends back on
        // the registration page.
        Assert.Equal("/Home/form_register_Volun", site.Url);
        Assert.Contains("Account Created", site.Page);
        // sqlite3 joins columns with "|", so latitude 31.5, longitude 74.25 and status pending
        // read back as "31.5|74.25|pending".
        Assert.Equal("31.5|74.25|pending", Site.Sql("SELECT volunteer_lat, volunteer_long, account_status FROM volunteer WHERE id = " + id));
    }

    [Fact]
    public void forgotten_password_is_mailed_to_known_addresses_only()
    {
        string email = Site.NewEmail();
        var site = new Site().RegisterNgo(email);
        Assert.Contains("Email sent", site.Post("/Home/forgotPassword", "email", email));
        // MailTo picks the last message for this address from the SMTP log, so earlier mails to it
        // do not interfere.
        Assert.Contains("Your password is p1", Site.MailTo(email));
        Assert.Contains("No User recorded with this email", site.Post("/Home/forgotPassword", "email", Site.NewEmail()));
    }

    [Fact]
    public void admin_activates_bans_and_opens_an_NGO()
    {
        string email = Site.NewEmail();
        var ngo = new Site().RegisterNgo(email);
        var admin = Site.Admin();
        // The "@" of the address appears URL-encoded as %40 in the list's enable link.
        Assert.Contains("enableNgoAccount?ngoEmail=" + email.Replace("@", "%40"), admin.Get("/Admin/seeAllNgo"));
        Assert.Contains("Account Activated", admin.Get("/Admin/enableNgoAccount?ngoEmail=" + email));
        Assert.Contains("has been activated", Site.MailTo(email));
        ngo.Post("/Home/login_register", "email", email, "password", "p1");
        Assert.Equal("/Ngo/ngoprofile", ngo.Url);
        Assert.Contains("Contact person: Ann", admin.Get("/Admin/showNgoProfile?ngoEmail=" + email));
        Assert.Contains("Account Banned", admin.Get("/Admin/banNgoAccount?ngoEmail=" + email));
        Assert.Contains("has been banned", Site.MailTo(email));
        // A fresh session, without the NGO's earlier cookies, checks that the ban blocks new
        // sign-ins.
        Assert.Contains("Account banned", new Site().Post("/Home/login_register", "email", email, "password", "p1"));
    }

    [Fact]
    public void admin_activates_opens_and_warns_a_volunteer()
    {
        string email = Site.NewEmail();
        string id = new Site().RegisterVolunteer(email);
        var admin = Site.Admin();
        Assert.Contains("seeEventsByVolunteer?volunteerId=" + id, admin.Get("/Admin/seeAllVolunteers"));
        Assert.Contains("Account Activated", admin.Get("/Admin/enableVolunteerAccount?volunteerEmail=" + email));
        Assert.Equal("activated", Site.Sql("SELECT account_status FROM volunteer WHERE id = " + id));
        Assert.Contains("Email: " + email, admin.Get("/Admin/showVolunteerProfile?volunteerEmail=" + email));
        Assert.Contains("Account warned", admin.Get("/Admin/sendWarning?accountType=volunteer&email=" + email));
        Assert.Contains("This is a warning message", Site.MailTo(email));
    }
}
