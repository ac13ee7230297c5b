/*
 * Handles the volunteer side of the charity site: a profile of joined events, browsing and joining
 * open events, saving a location after sign-up, and answering an emailed event invite. The
 * logged-in volunteer lives in Session["volunteer"]. The invite flow runs viewInvite, then
 * volunteerLogin if the session volunteer does not match, then back to viewInvite, and finally
 * acceptInvitation or rejectInvitation. Between redirects, eventID, volunteerID and ngoEmail are
 * kept in Session. Status messages reach volunteerProfile through TempData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Charityyy.Models;

namespace Charityyy.Controllers
{
    public class VolunteerController : Controller
    {

        /// <summary>
        /// One context per controller instance; entities loaded through it are tracked, so property
        /// changes are written by the next SaveChanges call.
        /// </summary>
        CharityEntities db = new CharityEntities();
        // GET: Volunteer
        public ActionResult volunteerProfile()
        {
            // TempData set by joinEvent or an invitation action survives exactly one redirect, so
            // it is copied into ViewBag here for the view.
            if (TempData["msg"] != null)
            {
                ViewBag.msg = TempData["msg"].ToString();
            }

            volunteer v = Session["volunteer"] as volunteer;
            if (v == null) return RedirectToAction("login_register", "Home");
            // Keeps only joins whose related event has event_status "started"; the navigation
            // property becomes a join in the database query.
            List<join_event_log> joinedEvents = db.join_event_log.Where(e => e.volunteer_id == v.id && e.Event_Creation.event_status.Equals("started")).ToList();
            return View(joinedEvents);
        }


        public ActionResult editPRofile()
        {
            if (Session["volunteer"] == null) return RedirectToAction("login_register", "Home");
            return View();
        }


        public ActionResult seeAllEvents()
        {
            // An event is listed only if it is started, approved and not full; joinEvent lowers
            // people_remaining, so an event drops out once it reaches 0.
            var events = db.Event_Creation.Where(e => e.event_status == "started" && e.status == "approve" && e.people_remaining > 0 ).ToList();
            return View(events);
        }

        public ActionResult eventDetails(int eventID)
        {
            // Single throws if no event, or more than one event, has this id.
            Event_Creation e = db.Event_Creation.Where(eve => eve.event_id == eventID).Single();
            return View(e);
        }


        public ActionResult joinEvent(int eventID)
        {
            volunteer v = Session["volunteer"] as volunteer;
            if (v == null) return RedirectToAction("login_register", "Home");
            // A volunteer who has already joined gets a message only; the counts and log stay
            // unchanged.
            if (db.join_event_log.Any(e => e.event_id == eventID && e.volunteer_id == v.id))
            {
                TempData["msg"] = "Event Already Joined";
            }
            else
            {
                join_event_log jel = new join_event_log();
                Event_Creation e = db.Event_Creation.Where(eve => eve.event_id == eventID).Single();
                jel.event_id = eventID;
                jel.ngo_email = e.ngo_email;
                jel.volunteer_id = v.id;
                // Example: required 10 and joined 3 gives joined 4 and remaining 6. The counter
                // changes and the new log row are saved together in one SaveChanges call.
                e.people_joined = e.people_joined + 1;
                e.people_remaining = e.people_required - e.people_joined;
                TempData["msg"] = "Event Joined";
                db.join_event_log.Add(jel);
                db.SaveChanges();
            }

            return RedirectToAction("volunteerProfile");
        }

        [HttpGet]
        public ActionResult selectLocation(int volunteerID)
        {
            ViewBag.id = volunteerID;
            return View();
        }

        [HttpPost]
        public ActionResult selectLocation(int volunteerID, string locationLat, string locationLong)
        {
     
            // The volunteer is found by the posted id, not from the session, because this step
            // follows registration.
            volunteer v = db.volunteers.Where(e => e.id == volunteerID).Single();
            v.volunteer_lat = Convert.ToDouble(locationLat);
            v.volunteer_long = Convert.ToDouble(locationLong);
            
        
            TempData["msg"] = "Account Created";
            db.SaveChanges();

            return RedirectToAction("form_register_Volun", "Home");
        }

        public ActionResult viewInvite(int eventID, int volunteerID, String ngoEmail)
        {
            // The invite must exist for this exact event and volunteer pair; otherwise the link is
            // treated as broken.
            if (db.Event_Invites.Where(e => e.event_id == eventID && e.volunteer_id == volunteerID).Any())
            {
                Event_Invites einv = db.Event_Invites.Where(e => e.event_id == eventID && e.volunteer_id == volunteerID).Single();
                // This branch also covers no session at all: the link values are kept in Session
                // so the login form can post them back.
                if ((Session["volunteer"] as volunteer)?.id != volunteerID)
                {
                    Session["eventID"] = eventID;
                    Session["volunteerID"] = volunteerID;
                    Session["ngoEmail"] = ngoEmail;
                    return RedirectToAction("volunteerLogin");
                }
                else
                {
                    // Only invites still marked "Sent" are shown; "Accepted" or "Rejected" invites
                    // fall through to the redirect.
                    if (einv.invite_Status.Equals("Sent"))
                    {
                        Event_Creation e = db.Event_Creation.Where(eve => eve.event_id == eventID).Single();
                        // These values come from the Session entries written by volunteerLogin or
                        // an earlier viewInvite.
                        ViewBag.volunteerID = Session["volunteerID"];
                        ViewBag.ngoEmail = Session["ngoEmail"];
                        return View(e);
                    }
                    else
                    {
                        ViewBag.msg = "Event Expired";
                    }

                }
            }
            else
            {
                ViewBag.msg = "Broken link";
            }

            return RedirectToAction("volunteerProfile");
        }

        [HttpGet]
        public ActionResult volunteerLogin()
        {
            // Convert.ToInt32 turns a missing session value (null) into 0.
            ViewBag.eventID = Convert.ToInt32(Session["eventID"]);
            ViewBag.volunteerID = Convert.ToInt32(Session["volunteerID"]);
            ViewBag.ngoEmail = Session["ngoEmail"];
            return View();
        }

        [HttpPost]
        public ActionResult volunteerLogin(String email, String password, int volunteerID, int eventID, String ngoEmail)
        {
            // The id check means the credentials must belong to the invited volunteer, not just
            // any account.
            if (db.volunteers.Where(e => e.email == email && e.password == password && e.id == volunteerID).Any())
            {
                volunteer v = db.volunteers.Where(e => e.email == email && e.password == password).Single();
                Session["volunteer"] = v;
                Session["eventID"] = eventID;
                Session["volunteerID"] = volunteerID;
                Session["ngoEmail"] = ngoEmail;
                // Now that the session holds the invited volunteer, viewInvite takes its display
                // branch.
                return RedirectToAction("viewInvite", new { eventID = eventID, volunteerID = volunteerID, ngoEmail = ngoEmail });
            }
            else
            {
                // The link values are stored again so a later attempt still has them in Session.
                Session["eventID"] = eventID;
                Session["volunteerID"] = volunteerID;
                Session["ngoEmail"] = ngoEmail;
                ViewBag.msg = "Incorrect credentials";
                return View();
            }

        }

        public ActionResult rejectInvitation(int eventID, int volunteerID, String ngoEmail)
        {
            // Only the invited volunteer, once logged in, may reject; anyone else is routed
            // through viewInvite, which leads to login.
            if ((Session["volunteer"] as volunteer)?.id != volunteerID) return RedirectToAction("viewInvite", new { eventID = eventID, volunteerID = volunteerID, ngoEmail = ngoEmail });
            Event_Invites ei = db.Event_Invites.Where(e => e.event_id == eventID && e.volunteer_id == volunteerID).Single();
            ei.invite_Status = "Rejected";

            // Tells the inviting NGO, keyed by the email from the link, as an unread notification.
            Notification n = new Notification();
            n.ngo_email = ngoEmail;
            n.eventID = eventID;
            n.volunteedID = volunteerID;
            n.notificationStatus = "unread";
            n.notificationMessage = "Your invitation was rejected";
            db.Notifications.Add(n);
            db.SaveChanges();


            TempData["msg"] = "Invitation rejected";
            return RedirectToAction("volunteerProfile");
        }

        public ActionResult acceptInvitation(int eventID, int volunteerID, String ngoEmail)
        {

            join_event_log jel = new join_event_log();

            volunteer v = Session["volunteer"] as volunteer;
            if (v?.id != volunteerID) return RedirectToAction("viewInvite", new { eventID = eventID, volunteerID = volunteerID, ngoEmail = ngoEmail });
            // A volunteer who has already joined returns early, so the invite status stays
            // unchanged and no notification is sent.
            if (db.join_event_log.Any(e => e.event_id == eventID && e.volunteer_id == v.id) == true)
            {
                TempData["msg"] = "Event Already Joined";
                return RedirectToAction("volunteerProfile");
            }
            else
            {
                Event_Creation e = db.Event_Creation.Where(eve => eve.event_id == eventID).Single();
                jel.event_id = eventID;
                jel.ngo_email = e.ngo_email;
                jel.volunteer_id = v.id;
                // The counters are updated the same way as in joinEvent.
                e.people_joined = e.people_joined + 1;
                e.people_remaining = e.people_required - e.people_joined;
                db.join_event_log.Add(jel);
                db.SaveChanges();

                // The join is already saved; the invite is then marked Accepted in a second
                // SaveChanges call.
                Event_Invites ei = db.Event_Invites.Where(inv => inv.event_id == eventID && inv.volunteer_id == volunteerID).Single();
                ei.invite_Status = "Accepted";
                db.SaveChanges();
            }
            
            // Reached only after a new join, because the duplicate branch returns early.
            Notification n = new Notification();
            n.ngo_email = ngoEmail;
            n.eventID = eventID;
            n.volunteedID = volunteerID;
            n.notificationStatus = "unread";
            n.notificationMessage = "Your invitation was Accepted";
            db.Notifications.Add(n);
            db.SaveChanges();

            TempData["msg"] = "Invitation Accepted";
            return RedirectToAction("volunteerProfile");
        }
    }
}
