/*
 * Serves the admin area: every action first requires an admin session, then reads or updates
 * events, event remarks, NGO accounts and volunteer accounts through one CharityEntities context.
 * The moderation actions change an account_status string, email the owner through sendEmail, put a
 * message in TempData, save and redirect to a list action. That list action copies the message
 * into ViewBag for its view. EditEvent's POST sets an event's status and inserts or updates the
 * one remark row for that event.
 */
using Charityyy.Models;
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;

namespace Charityyy.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// One context per controller instance; entities an action loads are tracked here, so the
        /// SaveChanges call in the same action writes their changed fields.
        /// </summary>
        CharityEntities db = new CharityEntities();

        /// <summary>
        /// Runs before each action in this controller; with no "admin" session value the result
        /// becomes a redirect to Home/login_register, and setting Result here stops the action body
        /// from running.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (Session["admin"] == null)
            {
                filterContext.Result = RedirectToAction("login_register", "Home");
            }
        }

        // GET: Admin
        public ActionResult adminProfile()
        {
            // Lists only events whose status is exactly "unpublished"; once EditEvent's POST
            // stores any other status, the event drops out of this list.
            var events = db.Event_Creation.Where(e=>e.status=="unpublished").ToList();
            return View(events);
        }


        [HttpGet]
        public ActionResult EditEvent(int eventID)
        {
            // Single throws if no event has this id, or if more than one does.
            var eventt = db.Event_Creation.Where(e => e.event_id == eventID).Single();
            return View(eventt);
        }
        [HttpPost]
        public ActionResult EditEvent(int eventID,string event_status,string remarks=null)
        {
           
            // The loaded event is tracked, so the status assigned next is written by SaveChanges
            // below.
            var eventt = db.Event_Creation.Where(e => e.event_id == eventID).Single();
            eventt.status = event_status;
            // Remarks are optional; when null, any existing remark row for the event stays
            // unchanged.
            if (remarks != null)
            {
                Event_Remarks eventRemarks;
                // Upsert: an existing row for the event is overwritten (Single throws if there are
                // several), otherwise a new row keyed by the event id is added.
                if (db.Event_Remarks.Where(e => e.event_id == eventID).Any())
                {
                    eventRemarks = db.Event_Remarks.Where(e => e.event_id == eventID).Single();
                    eventRemarks.remarks = remarks;

                }
                else {

                    eventRemarks = new Event_Remarks();
                    eventRemarks.remarks = remarks;
                    eventRemarks.event_id = eventID;
                    db.Event_Remarks.Add(eventRemarks);
                
                }

            }
            ViewBag.msg = "Updated Successfully";
            // One SaveChanges commits the status change together with any remark insert or update.
            db.SaveChanges();
            return RedirectToAction("adminProfile");
        }

        



        [HttpGet]
        public ActionResult seeAllEvents() {
            var events = db.Event_Creation.ToList();
            return View(events);
        }


        public ActionResult seeAllVolunteers() {
            // Reads once the TempData message that the enable, ban and warn actions set before
            // redirecting here, and passes it to the view through ViewBag.
            if (TempData["msg"] != null) {
                ViewBag.msg = TempData["msg"];
            }
            var volunteers = db.volunteers.ToList();
          
            return View(volunteers);
        }

        public ActionResult seeAllNgo() {
            var ngos = db.NonProfitOrganizations.ToList();
            if (TempData["msg"] != null) {
                ViewBag.msg = TempData["msg"].ToString();
            }
            return View(ngos);
        }

        /// <summary>
        /// Finds the NGO by email (Single throws on no match or on duplicates), sets it to
        /// "activated" and emails the owner. sendEmail runs before SaveChanges, so if sending
        /// throws, the status change is never saved.
        /// </summary>
        public ActionResult enableNgoAccount(string ngoEmail) {
            var ngo = db.NonProfitOrganizations.Where(e => e.email == ngoEmail).Single();
            ngo.account_status = "activated";
            sendEmail(ngo.email, ngo.ngo_name, ngo.account_status);
            TempData["msg"] = "Account Activated";
            db.SaveChanges();
            return RedirectToAction("seeAllNgo");
        }

        public ActionResult banNgoAccount(string ngoEmail)
        {
            var ngo = db.NonProfitOrganizations.Where(e => e.email == ngoEmail).Single();
            ngo.account_status = "banned";
            sendEmail(ngo.email, ngo.ngo_name, ngo.account_status);
            TempData["msg"] = "Account Banned";
            db.SaveChanges();
            return RedirectToAction("seeAllNgo");
        }

        public ActionResult showNgoProfile(string ngoEmail)
        {
            var ngo = db.NonProfitOrganizations.Where(e => e.email == ngoEmail).Single();
            return View(ngo);
        }

        public ActionResult seeEventsByNGo(string ngoEmail) {
            // Matches on the event's ngo_email, which holds the email of the organization that
            // created it.
            var events = db.Event_Creation.Where(e => e.ngo_email == ngoEmail).ToList();
            return View(events);
        }

        public ActionResult enableVolunteerAccount(string volunteerEmail)
        {
            var volunteer = db.volunteers.Where(e => e.email == volunteerEmail).Single();
            volunteer.account_status = "activated";
            // The mail greeting joins first and last name with one space: f_name "A" and l_name
            // "B" give "A B".
            sendEmail(volunteer.email, volunteer.f_name+" "+volunteer.l_name, volunteer.account_status);
            TempData["msg"] = "Account Activated";
            db.SaveChanges();
            return RedirectToAction("seeAllVolunteers");
        }

        public ActionResult banVolunteerccount(string volunteerEmail)
        {
            var volunteer = db.volunteers.Where(e => e.email == volunteerEmail).Single();
            volunteer.account_status = "banned";
            sendEmail(volunteer.email, volunteer.f_name + " " + volunteer.l_name, volunteer.account_status);
            TempData["msg"] = "Account Banned";
            db.SaveChanges();
            return RedirectToAction("seeAllVolunteers");
        }

        public ActionResult showVolunteerProfile(string volunteerEmail)
        {
            var volunteer = db.volunteers.Where(e => e.email == volunteerEmail).Single();
            return View(volunteer);
        }
        public ActionResult seeEventsByVolunteer(int volunteerId) {
            // Returns this volunteer's join log rows, one per joined event record, rather than the
            // events themselves.
            var events = db.join_event_log.Where(e => e.volunteer_id == volunteerId).ToList();
            return View(events);
        }

        /// <summary>
        /// Both branches set the same message and send the same warning mail. accountType only
        /// chooses where to go back to: exactly "ngo" leads to seeAllNgo, any other value to
        /// seeAllVolunteers, and null throws at Equals.
        /// </summary>
        public ActionResult sendWarning(string email,string accountType)
        {
            TempData["msg"] = "Warning sent";
            if (accountType.Equals("ngo")) {
                TempData["msg"] = "Account warned";
                // Empty username and status make sendEmail pick its warning text.
                sendEmail(email,"","");
                return RedirectToAction("seeAllNgo");
            }
            TempData["msg"] = "Account warned";
            sendEmail(email, "", "");
            return RedirectToAction("seeAllVolunteers");
        }

        /// <summary>
        /// NonAction keeps this public helper from being routed as an action. It builds one HTML
        /// mail and sends it through the SMTP server given by the appSettings keys smtp,
        /// portnumber, username, password and IsSSL. The username value serves as both the login
        /// and the sender address. It returns true after Send, and any failure surfaces as an
        /// exception instead.
        /// </summary>
        [NonAction]
        public bool sendEmail(string email,string username,string status)
        {
            MailMessage msg = new MailMessage();
            // A missing smtp, username or password setting throws NullReferenceException at its
            // ToString call.
            SmtpClient smtp = new SmtpClient(System.Configuration.ConfigurationManager.AppSettings["smtp"].ToString(), Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["portnumber"]));
            smtp.Credentials = new NetworkCredential(System.Configuration.ConfigurationManager.AppSettings["username"].ToString(), System.Configuration.ConfigurationManager.AppSettings["password"].ToString());
            smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
            // A missing IsSSL setting converts to false, so SSL is then off.
            smtp.EnableSsl = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsSSL"]);
            msg.From = new MailAddress(System.Configuration.ConfigurationManager.AppSettings["username"].ToString());
            msg.To.Add(email);
            msg.IsBodyHtml = true;
            // A non-empty status gives the account-status body, e.g. username "A B" and status
            // "banned" read "has been banned"; an empty one gives the inactivity warning; null
            // throws.
            if (status.Length > 0)
            {
                msg.Body = "<form><label>Your account with username : "+username+" has been "+ status + "</label></form>";
            }
            else {

                msg.Body = "<form><label>This is a warning message due to not being actiive. If you want to continue being a member please log in to your account</label></form>";
            }     
            // Send is synchronous, so the calling action waits for the whole SMTP exchange.
            smtp.Send(msg);
            return true;


        }
    }
}
