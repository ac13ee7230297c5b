/*
 * Maps a volunteer account: personal and contact details, login fields, account_status, optional
 * coordinates and redeem points, plus the volunteer's join log rows and invites.
 */
namespace Charityyy.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class volunteer
    {
        /// <summary>
        /// Both collections start empty, so joins or invites can be added to a new volunteer
        /// directly.
        /// </summary>
        public volunteer()
        {
            this.join_event_log = new HashSet<join_event_log>();
            this.Event_Invites = new HashSet<Event_Invites>();
        }
    
        public string f_name { get; set; }
        public string l_name { get; set; }
        public string gender { get; set; }
        public string dob { get; set; }
        public string cnic_no { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Unlike the NGO's nullable phone numbers, mobile and tel are non-nullable and default to
        /// 0 when unset.
        /// </summary>
        public long mobile { get; set; }
        public long tel { get; set; }
        public string interests { get; set; }
        public string address { get; set; }
        public string password { get; set; }
        /// <summary>
        /// id is the value that join_event_log and Event_Invites rows store in volunteer_id.
        /// </summary>
        public int id { get; set; }
        public string desig_contct { get; set; }
        public string contct_p { get; set; }
        public string last_signin { get; set; }
        /// <summary>
        /// AdminController sets this to "activated" or "banned".
        /// </summary>
        public string account_status { get; set; }
        public Nullable<double> volunteer_lat { get; set; }
        public Nullable<double> volunteer_long { get; set; }
        public Nullable<int> redeem_points { get; set; }
    
        public virtual ICollection<join_event_log> join_event_log { get; set; }
        public virtual ICollection<Event_Invites> Event_Invites { get; set; }
    }
}
