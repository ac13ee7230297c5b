/*
 * Handles the public side of the site: sign-in for three kinds of account, sign-out,
 * self-registration of volunteer and NonProfitOrganization accounts, and password reminders by
 * email. Every action works through one shared CharityEntities context. login_register checks the
 * posted credentials against volunteers, then NonProfitOrganizations, then Admins, and stores the
 * first match in Session under "volunteer", "ngo" or "admin". Registration saves new accounts with
 * status "pending", and login_register refuses them while that status holds. forgotPassword looks
 * the email up in the same two tables and passes the stored password to sendEmail.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Charityyy.Models;


namespace Charityyy.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// One context per controller instance, so every action here uses it, and edits to loaded
        /// entities are written only when SaveChanges runs.
        /// </summary>
        CharityEntities db = new CharityEntities();
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult volunteer_profile()
        {
            return View();
        }

        [HttpGet]
        public ActionResult login_register()
        {
            return View();
        }


        /// <summary>
        /// Tables are tried in a fixed order, so an email that is both a volunteer and a
        /// NonProfitOrganization signs in as the volunteer. The email field is compared with
        /// Admins.username, and admins get no status check and no last_signin update.
        /// </summary>
        [HttpPost]
        public ActionResult login_register(string email, string password)
        {
            // Any and then Where(...).First() issue two queries for the same match, and First
            // takes the first row if duplicates exist.
            if (db.volunteers.Any(e => e.email == email && e.password == password))
            {
                volunteer volunteer_user = db.volunteers.Where(e => e.email == email && e.password == password).First();
                // Equals is called on account_status itself, so a null status throws here. Any
                // status other than "pending" or "banned" is let through.
                if (volunteer_user.account_status.Equals("pending"))
                {
                    ViewBag.msg = "Account not verified yet";
                    return View();
                }
                if (volunteer_user.account_status.Equals("banned"))
                {
                    ViewBag.msg = "Account banned";
                    return View();
                }
                // The key name records which table the user came from, and Logout clears all three
                // keys.
                Session["volunteer"] = volunteer_user;
                // Stored as a string in the server's local time and current culture format, then
                // persisted by the SaveChanges below.
                volunteer_user.last_signin = DateTime.Now.ToString();
                db.SaveChanges();
                return RedirectToAction("volunteerProfile", "Volunteer");
            }
            else if (db.NonProfitOrganizations.Any(e => e.email == email && e.password == password))
            {
                NonProfitOrganization ngo_user = db.NonProfitOrganizations.Where(e => e.email == email && e.password == password).First();
                if (ngo_user.account_status.Equals("pending"))
                {
                    ViewBag.msg = "Account not verified yet";
                    return View();
                }
                if (ngo_user.account_status.Equals("banned"))
                {
                    ViewBag.msg = "Account banned";
                    return View();
                }
                Session["ngo"] = ngo_user;
                ngo_user.last_signin = DateTime.Now.ToString();
                db.SaveChanges();
                return RedirectToAction("ngoprofile", "Ngo");
            }
            else if (db.Admins.Any(e => e.username == email && e.password == password))
            {
                Session["admin"] = db.Admins.Where(e => e.username == email && e.password == password).First();
                return RedirectToAction("adminProfile", "Admin");
            }
            else
            {
                // No return here, so this branch falls through to the shared View() below with the
                // message set.
                ViewBag.msg = "Invalid username or password";
            }
             
            return View();
        }

        public ActionResult Logout()
        {
            // Each role key is nulled one by one rather than ending the session, so any other
            // session values survive sign-out.
            Session["admin"] = null;
            Session["volunteer"] = null;
            Session["ngo"] = null;
            return RedirectToAction("Index");
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }



        [HttpGet]
        public ActionResult form_register_NGO()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }
        /// <summary>
        /// The duplicate check covers only NonProfitOrganizations, so an email already used by a
        /// volunteer can register here too. mobile and tel are non-nullable long parameters, so a
        /// missing or non-numeric value stops MVC before the action body runs.
        /// </summary>
        [HttpPost]
        public ActionResult form_register_NGO(string name, string desig, string contactperson, string address, string email, long mobile, long tel, string pass, string confirmpass)
        {
            if (db.NonProfitOrganizations.Where(e => e.email == email).Any())
            {
                ViewBag.msg = "Email already exists";
                return View();
            }
            else
            {
                // On a mismatch the result goes to ViewBag.Message, while the duplicate and
                // validation branches use ViewBag.msg.
                if (confirmpass == pass)
                {
                    NonProfitOrganization account = new NonProfitOrganization();
                    account.ngo_name = name;
                    account.designation = desig;
                    account.contact_person = contactperson;
                    account.address = address;
                    account.email = email;
                    account.mobile_number = mobile;
                    account.telephone_number = tel;
                    account.password = pass;
                    account.account_status = "pending";

                    db.NonProfitOrganizations.Add(account);

                    try
                    {
                        db.SaveChanges();
                        ViewBag.Message = "Account Created";
                    }

                    catch (System.Data.Entity.Validation.DbEntityValidationException e)
                    {
                        // ViewBag.msg is reset for each invalid entity, so only the last entity's
                        // errors remain. Errors are joined with no separator, so "email Required"
                        // and "address Required" become "email Requiredaddress Required".
                        foreach (var eve in e.EntityValidationErrors)
                        {
                            ViewBag.msg = "";
                            foreach (var erro in eve.ValidationErrors)
                            {
                                ViewBag.msg += (erro.PropertyName + " " + erro.ErrorMessage);
                            }
                        }
                        return View();
                    }
                }
                else
                {
                    ViewBag.Message="Not Created";
                }
                return View();
            }
        }



        [HttpGet]
        public ActionResult form_register_Volun()
        {
            // TempData keeps a message across one redirect into this page and is cleared once it
            // has been read.
            if(TempData["msg"] != null)
            {
                ViewBag.msg = TempData["msg"].ToString();
            }

            return View();
        }
        /// <summary>
        /// As with the NonProfitOrganization form, duplicates are checked only within volunteers.
        /// dob is kept as the raw posted string.
        /// </summary>
        [HttpPost]
        public ActionResult form_register_Volun(string first_name, string last_name, string dob, string gender, string cnic, string email, string interests, long telephone, long mobile, string address, string password, string confirmpass)
        {
            if (db.volunteers.Where(e => e.email == email).Any())
            {
                ViewBag.msg = "Email already exists";
                return View();
            }
            else
            {
                if (confirmpass == password)
                {
                    volunteer account = new volunteer();
                    account.f_name = first_name;
                    account.l_name = last_name;
                    account.gender = gender;
                    account.dob = dob;
                    account.cnic_no = cnic;
                    account.email = email;
                    account.mobile = mobile;
                    account.address = address;
                    account.password = password;
                    account.tel = telephone;
                    account.interests = interests;
                    account.account_status = "pending";

                    db.volunteers.Add(account);


                    try
                    {
                        db.SaveChanges();
                        // account.id is read only after SaveChanges, so any key set by the save is
                        // included when it is passed as volunteerID to selectLocation.
                        return RedirectToAction("selectLocation", "Volunteer", new { volunteerID = account.id });
                    }

                    catch (System.Data.Entity.Validation.DbEntityValidationException e)
                    {

                        foreach (var eve in e.EntityValidationErrors)
                        {
                            ViewBag.msg = "";
                            foreach (var erro in eve.ValidationErrors)
                            {
                                ViewBag.msg += (erro.PropertyName + " " + erro.ErrorMessage);
                            }
                        }
                        return View();
                    }
                
                }
                else
                {
                    // Unlike the NonProfitOrganization form, a mismatch here is reported through
                    // ViewBag.msg.
                    ViewBag.msg = "Account Creation Unsuccessful";
                }
                return View();
            }
        }


        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }




        #region
        [HttpGet]
        public ActionResult forgotPassword()
        {
           return View();
        }
        
        /// <summary>
        /// Volunteers are searched before NonProfitOrganizations, and admins are not covered.
        /// Single throws if more than one row in a table has the email. "Email sent" is set
        /// whenever sendEmail returns, and sendEmail returns normally even when delivery fails.
        /// </summary>
        [HttpPost]
        public ActionResult forgotPassword(string email)
        {
            if (db.volunteers.Where(e => e.email == email).Any())
            {
                volunteer volunteer = db.volunteers.Where(e => e.email == email).Single();
                sendEmail(email, volunteer.password);
                ViewBag.msg = "Email sent";
            }
            else if (db.NonProfitOrganizations.Where(e => e.email == email).Any())
            {
                NonProfitOrganization ngo = db.NonProfitOrganizations.Where(e => e.email == email).Single();
                sendEmail(email, ngo.password);
                ViewBag.msg = "Email sent";
            }
            else
            {
                ViewBag.msg = "No User recorded with this email";
            }
            return View();
        }

        /// <summary>
        /// NonAction keeps this public method from being routed as a URL action. Server, port,
        /// credentials and SSL flag come from the appSettings keys smtp, portnumber, username,
        /// password and IsSSL, and username also serves as the From address.
        /// </summary>
        [NonAction]
        public void sendEmail(string email, string password)
        {
            // Every exception is caught and discarded. A missing smtp, username or password key
            // throws NullReferenceException on ToString() and ends here, while a missing
            // portnumber converts to 0 and a missing IsSSL converts to false.
            try
            {
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(
                    System.Configuration.ConfigurationManager.AppSettings["smtp"].ToString(),
                    Convert.ToInt32(
                        System.Configuration.ConfigurationManager.AppSettings["portnumber"]));
                client.Credentials = new System.Net.NetworkCredential(
                    System.Configuration.ConfigurationManager.AppSettings["username"].ToString(),
                    System.Configuration.ConfigurationManager.AppSettings["password"].ToString());
                client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                client.EnableSsl = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsSSL"]);
                msg.From = new System.Net.Mail.MailAddress(
                    System.Configuration.ConfigurationManager.AppSettings["username"].ToString());
                msg.To.Add(email);
                msg.IsBodyHtml = true;
                // The body is HTML, with the stored password placed inside a label inside a form.
                msg.Body = "<form><label>" + "Your password is " + password + "</label>" + "</form>";
                client.Send(msg);
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
