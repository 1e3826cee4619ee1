/*
 * Holds the Google sync state of one contact plus a list of email addresses, and builds itself
 * from a GoogleContactHeader. GoogleContactHeader.SetContactHeader copies the same six fields
 * back, so EmailAddresses is not carried over.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Common
{
    public class GoogleContactHeaderLong
    {
        public GoogleContactHeaderLong()
        {
            // Starts empty, so the list is never null right after either constructor, because the
            // header constructor chains to this one.
            EmailAddresses = new List<string>();
        }

        public GoogleContactHeaderLong(GoogleContactHeader header) : this()
        {
            Id = header.Id;
            UserId = header.UserId;
            EmailAddress = header.EmailAddress;
            GoogleId = header.GoogleId;
            LastSync = header.LastSync;
            IsDeleted = header.IsDeleted;
        }

        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public string EmailAddress { get; set; }
        public string GoogleId { get; set; }
        public DateTime LastSync { get; set; }
        public bool IsDeleted { get; set; }
        public IList<string> EmailAddresses { get; set; }
    }
}
