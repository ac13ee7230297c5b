/*
 * Maps one invitation of a volunteer to an event, keyed by id, with nullable links to both and a
 * status string.
 */
namespace Charityyy.Models
{
    using System;
    
    public partial class Event_Invites
    {
        public Nullable<int> volunteer_id { get; set; }
        public Nullable<int> event_id { get; set; }
        public int id { get; set; }
        public string invite_Status { get; set; }
    
        public virtual Event_Creation Event_Creation { get; set; }
        public virtual volunteer volunteer { get; set; }

    }
}
