/*
 * A lean contact row: its id, names, UserId, owner and disabled flag, with no addresses or
 * timestamps.
 */
using System;

namespace PELDEBEX.ServerCluster.Object
{
    public class ContactShort
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid UserId { get; set; }
        public Guid OwnerId { get; set; }
        public bool IsDisabled { get; set; }
    }
}
