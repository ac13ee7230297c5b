/*
 * Maps an NGO account: contact details, login fields and account_status, plus the events it
 * created and its join log rows.
 */
namespace Charityyy.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class NonProfitOrganization
    {
        public NonProfitOrganization()
        {
            this.Event_Creation = new HashSet<Event_Creation>();
            this.join_event_log = new HashSet<join_event_log>();
        }
    
        public string ngo_name { get; set; }
        public string contact_person { get; set; }
        public string designation { get; set; }
        public string address { get; set; }
        /// <summary>
        /// AdminController looks NGOs up by this email, and events point back to it through
        /// ngo_email.
        /// </summary>
        public string email { get; set; }
        public Nullable<long> mobile_number { get; set; }
        public Nullable<long> telephone_number { get; set; }
        public string password { get; set; }
        public string last_signin { get; set; }
        /// <summary>
        /// AdminController sets this to "activated" or "banned".
        /// </summary>
        public string account_status { get; set; }
    
        public virtual ICollection<Event_Creation> Event_Creation { get; set; }
        public virtual ICollection<join_event_log> join_event_log { get; set; }
    }
}
