/*
 * Entity for an admin sign-in row: a username and its password.
 */
namespace Charityyy.Models
{
    public partial class Admin
    {
        public string username { get; set; }
        public string password { get; set; }
    }
}
