/*
 * Records one volunteer's participation in an NGO's event, with a remark and a rating field for
 * each side. AdminController.seeEventsByVolunteer lists these rows by volunteer_id.
 */
namespace Charityyy.Models
{
    using System;
    
    public partial class join_event_log
    {
        public int join_event_log_id { get; set; }
        /// <summary>
        /// The foreign keys are nullable, so a row may lack its volunteer, NGO or event link.
        /// </summary>
        public Nullable<int> volunteer_id { get; set; }
        public string ngo_email { get; set; }
        public Nullable<int> event_id { get; set; }
        public string volunteer_remarks { get; set; }
        public string ngo_remarks { get; set; }
        public Nullable<int> volunteer_rating { get; set; }
        public Nullable<int> ngo_rating { get; set; }
    
        public virtual NonProfitOrganization NonProfitOrganization { get; set; }
        public virtual volunteer volunteer { get; set; }
        public virtual Event_Creation Event_Creation { get; set; }
    }
}
