/*
 * Holds the admin's remark text for one event, keyed by event_id.
 */
namespace Charityyy.Models
{
    public partial class Event_Remarks
    {
        public int event_id { get; set; }
        public string remarks { get; set; }
    
        public virtual Event_Creation Event_Creation { get; set; }
    }
}
