/*
 * Entity for an application user with a name, an integer access level, a Guid key and a password
 * string.
 */
using System;

namespace FenveRia.DAL
{
    public partial class UserEntities
    {
        public string UserName { get; set; }
        public int AccessLevel { get; set; }
        public System.Guid ID { get; set; }
        public string Password { get; set; }
    }
}
