/*
 * Pairs a contact's owner with its UserId, which can differ, and with its e-mail addresses. The
 * tests expect EmailAddresses to stay null, not empty, for a contact that has none.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Object
{
    public class ContactOwner
    {
        public Guid ContactId { get; set; }
        public Guid UserId { get; set; }
        public Guid OwnerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsDisabled { get; set; }
        public DateTime ModifiedOn { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; }
    }
}
