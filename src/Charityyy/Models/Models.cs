/*
 * Provides the Entity Framework context for the charity database, with one DbSet per table that
 * controllers query, change and save through.
 */
namespace Charityyy.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class CharityEntities : DbContext
    {
        /// <summary>
        /// Takes the connection string named CharityEntities from the application configuration.
        /// </summary>
        public CharityEntities()
            : base("name=CharityEntities")
        {
        }
    
        /// <summary>
        /// This runs only if Entity Framework attempts Code First, e.g. when the named connection
        /// string lacks model metadata; the throw stops that, so the mapping must come from the
        /// metadata instead.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<Event_Creation> Event_Creation { get; set; }
        public DbSet<NonProfitOrganization> NonProfitOrganizations { get; set; }
        public DbSet<sysdiagram> sysdiagrams { get; set; }
        public DbSet<volunteer> volunteers { get; set; }
        public DbSet<Admin> Admins { get; set; }
        public DbSet<Event_Remarks> Event_Remarks { get; set; }
        public DbSet<join_event_log> join_event_log { get; set; }
        public DbSet<Event_Invites> Event_Invites { get; set; }
        public DbSet<Notification> Notifications { get; set; }
    }
}
