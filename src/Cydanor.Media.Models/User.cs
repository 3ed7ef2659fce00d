/*
 * A user record with names and an optional client link. Each new instance gets a fresh Guid.
 */
using System;

namespace Cydanor.Media.Models
{
    public class User
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public Guid? ClientId { get; set; }
        public virtual ClientMetadata Client { get; set; }

        public User()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Null name parts concatenate as empty strings, so a missing last name leaves a trailing
        /// space.
        /// </summary>
        public string FullName => FirstName + " " + LastName;
    }
}
