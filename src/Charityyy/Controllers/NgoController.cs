/*
 * Handles the pages an organisation uses once signed in: its profile, creating, editing, listing
 * and deleting its events, finding nearby volunteers for an event and emailing them invitations,
 * and opening a join-log record to rate a volunteer. OnActionExecuting runs before every action
 * and sends visitors without an "ngo" session entry to the login page; several actions then read
 * the organisation from that entry. Creating an event leads to the suggestion page. Sending an
 * invite records an Event_Invites row and returns to that page, where the volunteer is then
 * filtered out. Messages cross redirects in TempData["msg"] and are copied into ViewBag.msg by the
 * target action.
 */
using Charityyy.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Device.Location;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;

namespace Charityyy.Controllers
{
    public class NgoController : Controller
    {
        /// <summary>
        /// One context per controller instance, so every query and save within an action shares it
        /// and entities loaded here stay tracked until SaveChanges.
        /// </summary>
        CharityEntities db = new CharityEntities();

        /// <summary>
        /// Setting filterContext.Result short-circuits the request, so no action body runs without
        /// an "ngo" session value; when the entry exists nothing is set and the action proceeds.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["ngo"] == null)
            {
                filterContext.Result = RedirectToAction("login_register", "Home");
            }
        }

        // GET: NGO
        public ActionResult ngoprofile()
        {
            // TempData keeps a message, such as the one DeleteEvent sets, for the next request
            // only; copying it to ViewBag lets the view show it.
            if (TempData["msg"] != null)
            {
                ViewBag.msg = TempData["msg"];
            }
            // The cast uses 'as', so a session value of another type gives null rather than
            // throwing.
            NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;

            return View(ngo);
        }
        public ActionResult page_running_projects_details(int eventID)
        {
            // Single throws when no event has this id, so an unknown id ends in an exception
            // rather than an empty view.
            Event_Creation e = db.Event_Creation.Where(ev => ev.event_id == eventID).Single();
            return View(e);
        }

        [HttpGet]
        public ActionResult CreateNewEvent()
        {
            return View();
        }
        /// <summary>
        /// Builds an unpublished event with every place still open, stores the image file, and
        /// saves. On success it redirects to the suggestions page for the event's location and
        /// type; on validation failure it redisplays the form with the errors.
        /// </summary>
        [HttpPost]
        public ActionResult CreateNewEvent(string location_lat, string location_long, string event_desc, string event_title, string event_address, DateTime event_date, DateTime event_time, int event_duration, string event_type, HttpPostedFileBase event_image, int people_required)
        {
            Event_Creation newEvent = new Event_Creation();
            newEvent.location_lat = Convert.ToDouble(location_lat);
            newEvent.location_long = Convert.ToDouble(location_long);
            newEvent.description = event_desc;
            newEvent.title = event_title;
            newEvent.address = event_address;
            // Only hours and minutes are kept, as 24-hour text, e.g. 2:30 PM becomes "14:30"; the
            // date arrives separately and .Date drops its time part.
            newEvent.start_time = event_time.ToString("HH:mm");
            newEvent.start_date = event_date.Date;
            newEvent.duration = event_duration;
            newEvent.event_type = event_type;
            newEvent.ngo_email = (Session["ngo"] as NonProfitOrganization).email;
            newEvent.status = "unpublished";
            // Only the client file name is stored; saveToServer places the file under
            // EventImages/<title>/, so the title and this name together locate it.
            newEvent.event_image = event_image.FileName;
            newEvent.people_required = people_required;
            // A new event starts with all required places open and nobody joined.
            newEvent.people_remaining = people_required;
            newEvent.event_status = "started";
            newEvent.people_joined = 0;


            // The image is written before the database save, so a failed save still leaves the
            // file on disk.
            saveToServer(event_image, event_title);

            db.Event_Creation.Add(newEvent);
           
            try
            {
                db.SaveChanges();
                TempData["msg"] = "Event Created";
                // event_id is read after SaveChanges, so a store-generated key is already filled
                // in for the redirect.
                return RedirectToAction("seeVoluteerSuggestions", new { eventLat = newEvent.location_lat, eventLong = newEvent.location_long, eventType = newEvent.event_type, eventID = newEvent.event_id});
            }

            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                // ViewBag.msg is reset for each failing entity, so the message holds the errors of
                // the last one, its property names and messages joined without separators.
                foreach (var eve in e.EntityValidationErrors)
                {
                    ViewBag.msg="";
                    foreach (var ve in eve.ValidationErrors)
                    {
                        ViewBag.msg += ve.PropertyName + " " + ve.ErrorMessage;
                    }
                }

            }

            return View();
        }

        /// <summary>
        /// Lists activated volunteers whose interests equal the event type, who lie within 10 km of
        /// the event and who are not yet invited to it. GetDistanceTo returns metres, divided here
        /// by 1000: 8,500 m gives 8.5 and qualifies, while 10,000 m gives exactly 10 and does not.
        /// </summary>
        public ActionResult seeVoluteerSuggestions(double eventLat,double eventLong,string eventType,int eventID)
        {
            
            GeoCoordinate eventLoc= new GeoCoordinate(eventLat, eventLong);

            List<volunteer> volunteers = db.volunteers.Where(e => e.account_status == "activated" && e.interests == eventType).ToList();

            List<volunteer> volunList = new List<volunteer>();


            foreach (volunteer volunteer in volunteers)
            {
                double vLat = Convert.ToDouble(volunteer.volunteer_lat);
                double vLong = Convert.ToDouble(volunteer.volunteer_long);

                // GeoCoordinate throws when a latitude is outside -90..90 or a longitude outside
                // -180..180.
                GeoCoordinate vLoc = new GeoCoordinate(vLat, vLong);

                // One invite query per candidate; a volunteer invited earlier is skipped however
                // close.
                bool invited = db.Event_Invites.Where(e => e.volunteer_id == volunteer.id && e.event_id == eventID).Any();
                if (eventLoc.GetDistanceTo(vLoc)/1000 < 10 &&  !invited)
                {
                    volunList.Add(volunteer);
                }
            }
             ViewBag.eventID = eventID;
            ViewBag.ngoEmail = (Session["ngo"] as NonProfitOrganization).email;

            if (TempData["msg"] != null)
            {
                // Carries "Event Created" from CreateNewEvent, or "Invitation Sent" or "Invitation
                // Already Sent" from sendInvite, into the page.
                ViewBag.msg = TempData["msg"].ToString();
            }
            return View(volunList);
        }
        public ActionResult ViewPastProjects()
        {
            NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;
            // All of the signed-in organisation's events, matched on email, whatever their status.
            List<Event_Creation> events = db.Event_Creation.Where(e => e.ngo_email.Equals(ngo.email)).ToList();
         
            return View(events);
        }

        public ActionResult DeleteEvent(int eventID) {

            NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;
            // Matching on both id and organisation email means another organisation's event is not
            // found, and Single then throws instead of deleting.
            Event_Creation removeEvent = db.Event_Creation.Where(e => e.event_id == eventID && e.ngo_email == ngo.email).Single();

            db.Event_Creation.Remove(removeEvent);

            db.SaveChanges();
            TempData["msg"] = "Event Deleted Successfully";
            return RedirectToAction("ngoprofile");
        }
        [HttpGet]
        public ActionResult EditEvent(int eventID) {

            Event_Creation event_Creation = db.Event_Creation.Where(e => e.event_id == eventID).Single();

            return View(event_Creation);


        } 
        /// <summary>
        /// Overwrites the editable fields on the entity loaded here and saves, then redisplays the
        /// form with the updated event. Unlike creation it takes event_status from the form and
        /// leaves status, people_remaining and people_joined as they were.
        /// </summary>
        [HttpPost]
        public ActionResult EditEvent(int eventID, string location_lat, string location_long, string event_desc, string event_title, string event_address, DateTime event_date, DateTime event_time, int event_duration, string event_type, HttpPostedFileBase event_image, int people_required, string event_status) {

            NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;
            Event_Creation toUpdate = db.Event_Creation.Where(e => e.event_id == eventID && e.ngo_email == ngo.email).Single();


            toUpdate.location_lat = Convert.ToDouble(location_lat);
            toUpdate.location_long = Convert.ToDouble(location_long);
            toUpdate.description = event_desc;
            toUpdate.title = event_title;
            toUpdate.address = event_address;
            toUpdate.start_date = event_date.Date;
            toUpdate.start_time = event_time.ToString("HH:mm");
            toUpdate.duration = event_duration;
            toUpdate.event_type = event_type;
            // Without a new upload the stored file name is kept unchanged.
            toUpdate.event_image = event_image?.FileName ?? toUpdate.event_image;
            toUpdate.people_required = people_required;
            toUpdate.event_status =  event_status;
            // A new image is saved under the folder for the title as posted.
            if (event_image != null) saveToServer(event_image, event_title);
            db.SaveChanges();
            ViewBag.msg = "Updated Successfully";
            return View(toUpdate);
        }
        public static void saveToServer(HttpPostedFileBase file, string eventName)
        {
            try
            {
                var customPath = System.Web.HttpContext.Current.Server.MapPath("~/EventImages/"+ eventName);
                // The folder is resolved to a full path that must lie inside EventImages; a name
                // that resolves elsewhere, such as one with "..", makes the method return without
                // saving.
                if (!Path.GetFullPath(customPath).StartsWith(System.Web.HttpContext.Current.Server.MapPath("~/EventImages") + Path.DirectorySeparatorChar)) return;
                if (!Directory.Exists(customPath))
                {
                    //If Directory (Folder) does not exists. Create it.
                    Directory.CreateDirectory(customPath);


                    // Path.GetFileName keeps only the last segment of the client's name, dropping
                    // any directory part.
                    var path = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/EventImages/" + eventName), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                }
                else
                {
                    var path = Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/EventImages/" + eventName), Path.GetFileName(file.FileName));
                    file.SaveAs(path);
                }
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// Emails one invitation and records it, unless an Event_Invites row for this event and
        /// volunteer already exists, in which case it only sets "Invitation Already Sent". Both
        /// paths reload the event to redirect back to its suggestions page.
        /// </summary>
        public ActionResult sendInvite(string volunteerEmail,int eventID, int volunteerID ,string ngoEmail) {
            if(db.Event_Invites.Where(e => e.event_id == eventID &&  e.volunteer_id == volunteerID).Any() == false) { 
             string [] split =ngoEmail.Split('@');

            string ngoemailFormatted = split[0]+ "%40"+ split[1];

             // Placeholder 3 is the scheme, host and port of the current request, so the link
             // points back at the site serving it.
             string visitUrl = string.Format("{3}/Volunteer/viewInvite?eventID={0}&volunteerID={1}&ngoEmail={2}", eventID, volunteerID, ngoemailFormatted, Request.Url.GetLeftPart(UriPartial.Authority));


                NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;
                // Host, port, login and SSL flag all come from appSettings; the login address also
                // serves as the From address.
                string Email_Host = ConfigurationManager.AppSettings["smtp"].ToString();
                int Port_number = Convert.ToInt32(ConfigurationManager.AppSettings["portnumber"]);
                string our_email = ConfigurationManager.AppSettings["username"].ToString();
                string our_password = ConfigurationManager.AppSettings["password"].ToString();

                MailMessage message = new MailMessage();
                SmtpClient smtp = new SmtpClient(Email_Host, Port_number);
                smtp.Credentials = new NetworkCredential(our_email, our_password);
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;


                smtp.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSSL"]);

                message.From = new MailAddress(our_email);
                message.To.Add(volunteerEmail);

                /* IF ITS A HTML BODY */
                message.IsBodyHtml = true;
                message.Body = "<form><label>You've been invited by "+ ngo.email + " to join one of its upcoming events</label></form>";
                message.Body += "</br><label>Please find the link attached below</label>";
                message.Body += "</br></br><a href ='"+visitUrl+"'>Click here to view</a>";

                // Send runs before the invite row is saved, so a failed send throws out of the
                // action and nothing is recorded.
                smtp.Send(message);

                TempData["msg"] = "Invitation Sent";

                Event_Creation e = db.Event_Creation.Where(ev => ev.event_id == eventID).Single();

                Event_Invites invite = new Event_Invites();
                invite.volunteer_id = volunteerID;
                invite.event_id = eventID;
                // This row is what the suggestion page checks to hide the volunteer.
                invite.invite_Status = "Sent";

                db.Event_Invites.Add(invite);
                db.SaveChanges();

                return RedirectToAction("seeVoluteerSuggestions", new { eventLat = e.location_lat, eventLong = e.location_long, eventType = e.event_type, eventID = e.event_id });
            }

            Event_Creation invitedEvent = db.Event_Creation.Where(ev => ev.event_id == eventID).Single();
            TempData["msg"] = "Invitation Already Sent";
            return RedirectToAction("seeVoluteerSuggestions", new { eventLat = invitedEvent.location_lat, eventLong = invitedEvent.location_long, eventType = invitedEvent.event_type, eventID = invitedEvent.event_id });
        }

        /// <summary>
        /// Single requires exactly one join-log entry linking this volunteer, this event and the
        /// signed-in organisation.
        /// </summary>
        public ActionResult rateVolunteer(int volunteerID, int eventID) {

            NonProfitOrganization ngo = Session["ngo"] as NonProfitOrganization;

            join_event_log log = db.join_event_log.Where(e => e.event_id == eventID && e.volunteer_id == volunteerID && e.ngo_email == ngo.email).Single();


            return View(log);
        }
    }
}
