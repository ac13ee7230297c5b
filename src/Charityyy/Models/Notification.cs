/*
 * Maps a notification about an event, holding the NGO email, the volunteer id as volunteedID, a
 * status and message text.
 */
namespace Charityyy.Models
{
    using System;
    
    public partial class Notification
    {
        public int notificationID { get; set; }
        public string ngo_email { get; set; }
        public Nullable<int> volunteedID { get; set; }
        public string notificationStatus { get; set; }
        public string notificationMessage { get; set; }
        public Nullable<int> eventID { get; set; }
    
        public virtual Event_Creation Event_Creation { get; set; }
    }
}
