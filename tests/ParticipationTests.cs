/*
 * Tests volunteers taking part in events: joining approved events, and opening, accepting and
 * rejecting mailed invitations. Two helpers set up state: Event makes an Environment event near
 * -20.0, 47.0 and has the admin review it, and Volunteer registers an Environment volunteer close
 * by and activates it. The tests then act as the volunteer in its own session and check pages,
 * database rows and the NGO's notifications.
 */
using Xunit;

public class ParticipationTests
{
    // An event of the NGO's, reviewed by the admin with the status given; returns its id.
    static string Event(Site admin, Site ngo, string status, string title = "Tree Day")
    {
        string eventId = ngo.CreateEvent("event_title", title, "event_type", "Environment", "location_lat", "-20.0", "location_long", "47.0");
        // The status is posted as the admin's review; the tests use "approve" and "reject".
        admin.Post("/Admin/EditEvent", "eventID", eventId, "event_status", status);
        return eventId;
    }

    // A volunteer near the events above, activated; returns its id.
    static string Volunteer(Site admin, string email)
    {
        // Type and place match Event above: -20.01 against -20.0 is about 1.1 km, so this
        // volunteer counts as nearby.
        string id = new Site().RegisterVolunteer(email, "Environment", "-20.01", "47.0");
        admin.Get("/Admin/enableVolunteerAccount?volunteerEmail=" + email);
        return id;
    }

    [Fact]
    public void volunteer_joins_an_approved_event_once_and_the_NGO_sees_it()
    {
        var admin = Site.Admin();
        var ngo = Site.ActiveNgo(admin, Site.NewEmail());
        string approved = Event(admin, ngo, "approve"), rejected = Event(admin, ngo, "reject");
        string unpublished = ngo.CreateEvent();
        string email = Site.NewEmail(), id = Volunteer(admin, email);
        var volunteer = new Site();
        volunteer.Post("/Home/login_register", "email", email, "password", "v1");
        Assert.Contains(email, volunteer.Get("/Volunteer/editPRofile"));

        string events = volunteer.Get("/Volunteer/seeAllEvents");
        // Only the approved event offers a join link; rejected and unreviewed events are left out
        // of the volunteer's list.
        Assert.Contains("joinEvent?eventID=" + approved + "\"", events);
        Assert.DoesNotContain("joinEvent?eventID=" + rejected + "\"", events);
        Assert.DoesNotContain("joinEvent?eventID=" + unpublished + "\"", events);
        Assert.Contains("Plant trees", volunteer.Get("/Volunteer/eventDetails?eventID=" + approved));
        Assert.Contains("Event Joined", volunteer.Get("/Volunteer/joinEvent?eventID=" + approved));
        Assert.Contains("eventDetails?eventID=" + approved + "\"", volunteer.Page);
        // Joining moves one place from remaining to joined: 5 required becomes 1 joined and 4
        // remaining.
        Assert.Equal("1|4", Site.Sql("SELECT people_joined, people_remaining FROM Event_Creation WHERE event_id = " + approved));
        Assert.Contains("Event Already Joined", volunteer.Get("/Volunteer/joinEvent?eventID=" + approved));

        // The NGO page writes the link with "&amp;", so it is matched encoded and HTML-decoded
        // before being followed.
        string rate = "/Ngo/rateVolunteer?volunteerID=" + id + "&amp;eventID=" + approved;
        Assert.Contains(rate, ngo.Get("/Ngo/page_running_projects_details?eventID=" + approved));
        Assert.Contains(email, ngo.Get(System.Net.WebUtility.HtmlDecode(rate)));
    }

    [Fact]
    public void invitations_are_opened_after_sign_in_accepted_or_rejected_with_a_notification()
    {
        var admin = Site.Admin();
        string ngoEmail = Site.NewEmail();
        var ngo = Site.ActiveNgo(admin, ngoEmail);
        string first = Event(admin, ngo, "approve", "First"), second = Event(admin, ngo, "approve", "Second");
        string email = Site.NewEmail(), id = Volunteer(admin, email);
        foreach (var eventId in new[] { first, second })
            ngo.Get("/Ngo/sendInvite?volunteerEmail=" + email + "&eventID=" + eventId + "&volunteerID=" + id + "&ngoEmail=" + ngoEmail);
        // Two invites went to the same address; MailTo returns the last, so the link belongs to
        // the second event, taken up to its closing quote.
        string link = System.Text.RegularExpressions.Regex.Match(Site.MailTo(email), "/Volunteer/viewInvite[^']*").Value;
        Assert.EndsWith("eventID=" + second + "&volunteerID=" + id + "&ngoEmail=" + ngoEmail.Replace("@", "%40"), link);

        var volunteer = new Site();
        volunteer.Get("/Volunteer/viewInvite?eventID=" + first + "&volunteerID=" + id + "&ngoEmail=" + ngoEmail);
        // Opened without a session, the invite redirects to the volunteer sign-in form, which
        // takes the invite fields along with the credentials.
        Assert.Equal("/Volunteer/volunteerLogin", volunteer.Url);
        Assert.Contains("Incorrect credentials", volunteer.Post("/Volunteer/volunteerLogin", "email", email, "password", "wrong", "eventID", first, "volunteerID", id, "ngoEmail", ngoEmail));
        Assert.Contains("First", volunteer.Post("/Volunteer/volunteerLogin", "email", email, "password", "v1", "eventID", first, "volunteerID", id, "ngoEmail", ngoEmail));
        Assert.Contains("Invitation Accepted", volunteer.Get("/Volunteer/acceptInvitation?eventID=" + first + "&volunteerID=" + id + "&ngoEmail=" + ngoEmail));
        Assert.Contains("eventDetails?eventID=" + first + "\"", volunteer.Page);
        // Accepting updates the Event_Invites row of that event.
        Assert.Equal("Accepted", Site.Sql("SELECT invite_Status FROM Event_Invites WHERE event_id = " + first));

        string page = volunteer.Get(link);
        Assert.Contains("Second", page);
        // The reject link is read from the invitation page itself, up to the closing double quote,
        // and HTML-decoded before use.
        string reject = System.Text.RegularExpressions.Regex.Match(page, "/Volunteer/rejectInvitation[^\"]*").Value;
        Assert.Contains("Invitation rejected", volunteer.Get(System.Net.WebUtility.HtmlDecode(reject)));
        Assert.Equal("Rejected", Site.Sql("SELECT invite_Status FROM Event_Invites WHERE event_id = " + second));
        // Each answer leaves an unread notification for the NGO; ordering by eventID puts the
        // first event's acceptance before the second's rejection.
        Assert.Equal("unread|Your invitation was Accepted\nunread|Your invitation was rejected",
            Site.Sql("SELECT notificationStatus, notificationMessage FROM Notification WHERE ngo_email = '" + ngoEmail + "' ORDER BY eventID"));

        // With volunteerID 0 the invitation of the signed-in volunteer is not shown.
        Assert.DoesNotContain("Second", volunteer.Get("/Volunteer/viewInvite?eventID=" + second + "&volunteerID=0&ngoEmail=" + ngoEmail));
    }
}
