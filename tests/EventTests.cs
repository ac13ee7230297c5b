/*
 * Tests NGO events against the running site: creation with an uploaded image, volunteer
 * suggestions and invitations, editing and deleting, and admin review. Events are posted as
 * multipart forms through Site.SendEvent, whose defaults fill every field a test leaves out.
 * CreateEvent reads the new id from the suggestions page the NGO is redirected to. Each test first
 * activates and signs in an NGO with Site.ActiveNgo.
 */
using System.IO;
using Xunit;

public class EventTests
{
    [Fact]
    public void NGO_sees_its_profile_and_creates_an_event_with_an_image()
    {
        var ngo = Site.ActiveNgo(Site.Admin(), Site.NewEmail());
        Assert.Contains("Create an event", ngo.Get("/Ngo/ngoprofile"));
        string title = "Event " + Site.Unique();
        ngo.CreateEvent("event_title", title);
        Assert.Contains("Event Created", ngo.Page);
        Assert.StartsWith("/Ngo/seeVoluteerSuggestions", ngo.Url);
        // The defaults give people_required 5, so a new event starts unpublished, with 5 places
        // left and none taken.
        Assert.Equal("unpublished|started|5|0", Site.Sql("SELECT status, event_status, people_remaining, people_joined FROM Event_Creation WHERE title = '" + title + "'"));
        // The uploaded file keeps its form file name and is stored under a folder named after the
        // event title.
        Assert.True(File.Exists(Path.Combine(Site.Root, "src/Charityyy/EventImages", title, "pic.png")));
    }

    [Fact]
    public void suggestions_keep_activated_volunteers_of_the_type_within_10_km_not_yet_invited()
    {
        var admin = Site.Admin();
        string ngoEmail = Site.NewEmail();
        var ngo = Site.ActiveNgo(admin, ngoEmail);
        string near = Site.NewEmail(), far = Site.NewEmail(), otherType = Site.NewEmail(), pending = Site.NewEmail();
        // Around the event at 40.0, -3.0: 0.05° of latitude is about 5.6 km and 0.45° about 50 km,
        // so only the first volunteer lies within 10 km; the other two differ by interest type or
        // stay pending.
        string nearId = new Site().RegisterVolunteer(near, "Relief", "40.05", "-3.0");
        string farId = new Site().RegisterVolunteer(far, "Relief", "40.45", "-3.0");
        string otherId = new Site().RegisterVolunteer(otherType, "Education", "40.0", "-3.0");
        string pendingId = new Site().RegisterVolunteer(pending, "Relief", "40.0", "-3.0");
        foreach (var email in new[] { near, far, otherType })
            admin.Get("/Admin/enableVolunteerAccount?volunteerEmail=" + email);
        string eventId = ngo.CreateEvent("event_type", "Relief", "location_lat", "40.0", "location_long", "-3.0");
        string page = ngo.Page;
        // The trailing "&" makes the match exact, so an id that is a prefix of another cannot pass
        // by accident.
        Assert.Contains("volunteerID=" + nearId + "&", page);
        foreach (var id in new[] { farId, otherId, pendingId })
            Assert.DoesNotContain("volunteerID=" + id + "&", page);

        string invite = "/Ngo/sendInvite?volunteerEmail=" + near + "&eventID=" + eventId + "&volunteerID=" + nearId + "&ngoEmail=x%40y.org";
        Assert.Contains("Invitation Sent", ngo.Get(invite));
        // Once invited, this volunteer is no longer offered in the suggestion list.
        Assert.DoesNotContain("volunteerID=" + nearId + "&", ngo.Page);
        Assert.Contains("/Volunteer/viewInvite?eventID=" + eventId + "&volunteerID=" + nearId, Site.MailTo(near));
        Assert.Equal("Sent", Site.Sql("SELECT invite_Status FROM Event_Invites WHERE volunteer_id = " + nearId));
        // Repeating the request for the same event and volunteer is refused as already sent.
        Assert.Contains("Invitation Already Sent", ngo.Get(invite));

        var elsewhere = new Site("https://127.0.0.1:44304");
        elsewhere.Post("/Home/login_register", "email", ngoEmail, "password", "p1");
        string second = elsewhere.CreateEvent("event_type", "Relief", "location_lat", "40.0", "location_long", "-3.0");
        elsewhere.Get(invite.Replace("eventID=" + eventId, "eventID=" + second));
        Assert.Contains("https://127.0.0.1:44304/Volunteer/viewInvite?eventID=" + second + "&volunteerID=" + nearId, Site.MailTo(near));
    }

    [Fact]
    public void NGO_lists_opens_edits_and_deletes_its_event()
    {
        var ngo = Site.ActiveNgo(Site.Admin(), Site.NewEmail());
        string eventId = ngo.CreateEvent();
        Assert.Contains("EditEvent?eventID=" + eventId, ngo.Get("/Ngo/ViewPastProjects"));
        Assert.Contains("Plant trees", ngo.Get("/Ngo/page_running_projects_details?eventID=" + eventId));
        Assert.Contains("Updated Successfully", ngo.SendEvent("/Ngo/EditEvent", "eventID", eventId, "event_desc", "Plant more", "event_status", "ended"));
        Assert.Equal("Plant more|ended", Site.Sql("SELECT description, event_status FROM Event_Creation WHERE event_id = " + eventId));
        // An empty event_image makes SendEvent drop the file part, and the stored image name stays
        // pic.png from before.
        Assert.Contains("Updated Successfully", ngo.SendEvent("/Ngo/EditEvent", "eventID", eventId, "event_desc", "Plant most", "event_status", "ended", "event_image", ""));
        Assert.Equal("Plant most|pic.png", Site.Sql("SELECT description, event_image FROM Event_Creation WHERE event_id = " + eventId));
        Assert.Contains("Event Deleted Successfully", ngo.Get("/Ngo/DeleteEvent?eventID=" + eventId));
        Assert.DoesNotContain("EditEvent?eventID=" + eventId, ngo.Get("/Ngo/ViewPastProjects"));
    }

    [Fact]
    public void admin_approves_an_event_with_remarks_and_lists_all_events()
    {
        var admin = Site.Admin();
        string email = Site.NewEmail(), title = "Event " + Site.Unique();
        var ngo = Site.ActiveNgo(admin, email);
        string eventId = ngo.CreateEvent("event_title", title);
        Assert.Contains("EditEvent?eventID=" + eventId, admin.Get("/Admin/adminProfile"));
        Assert.Contains(title, admin.Get("/Admin/EditEvent?eventID=" + eventId));
        admin.Post("/Admin/EditEvent", "eventID", eventId, "event_status", "approve", "remarks", "Looks good");
        // The closing quote pins the exact id; once approved, the event's edit link is gone from
        // the admin profile.
        Assert.DoesNotContain("EditEvent?eventID=" + eventId + "\"", admin.Page);
        // The remark is kept in Event_Remarks, joined by event_id to the event row that holds the
        // new status.
        Assert.Equal("approve|Looks good", Site.Sql("SELECT status, remarks FROM Event_Creation JOIN Event_Remarks USING (event_id) WHERE event_id = " + eventId));
        Assert.Contains(title, admin.Get("/Admin/seeAllEvents"));
        Assert.Contains(title, admin.Get("/Admin/seeEventsByNGo?ngoEmail=" + email));
    }
}
