/*
 * Maps an event created by an NGO, with location, schedule, capacity counts, an image reference
 * and status fields. The virtual navigation properties link it to its organization, its single
 * remark, its join records, its invites and its notifications, which Entity Framework can load
 * lazily.
 */
namespace Charityyy.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Event_Creation
    {
        /// <summary>
        /// Starts the three child collections empty, so children can be added to a new event
        /// without a null check.
        /// </summary>
        public Event_Creation()
        {
            this.join_event_log = new HashSet<join_event_log>();
            this.Event_Invites = new HashSet<Event_Invites>();
            this.Notifications = new HashSet<Notification>();
        }
    
        public int event_id { get; set; }
        public string ngo_email { get; set; }
        public Nullable<double> location_lat { get; set; }
        public Nullable<double> location_long { get; set; }
        public string description { get; set; }
        public string title { get; set; }
        public string address { get; set; }
        public string start_time { get; set; }
        public Nullable<System.DateTime> start_date { get; set; }
        public string event_type { get; set; }
        public Nullable<int> duration { get; set; }
        /// <summary>
        /// status is the field AdminController reads and writes, e.g. "unpublished" marks events
        /// awaiting admin review.
        /// </summary>
        public string status { get; set; }
        public string event_image { get; set; }
        public Nullable<int> people_required { get; set; }
        public Nullable<int> people_joined { get; set; }
        public Nullable<int> people_remaining { get; set; }
        public string event_status { get; set; }
    
        public virtual NonProfitOrganization NonProfitOrganization { get; set; }
        /// <summary>
        /// At most one remark per event, matching AdminController's update-or-insert keyed by
        /// event_id.
        /// </summary>
        public virtual Event_Remarks Event_Remarks { get; set; }
        public virtual ICollection<join_event_log> join_event_log { get; set; }
        public virtual ICollection<Event_Invites> Event_Invites { get; set; }
        public virtual ICollection<Notification> Notifications { get; set; }
    }
}
