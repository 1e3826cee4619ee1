/*
 * Holds one stored contact: its names, the user it belongs to, its owner, disable and removal
 * flags, audit stamps, and fields that track reindexing.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class Contact : ContactBase
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid UserId { get; set; }
        public Guid OwnerId { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public bool RequireReIndex { get; set; }
        public bool RequireCheckReIndex { get; set; }
        public string Revision { get; set; }
        public DateTime? IndexUpdateTime { get; set; }

        public override string ToString()
        {
            // Joins the names with a space and trims the result. FirstName "Ann" with a null
            // LastName yields "Ann", and two null names yield an empty string.
            return $"{FirstName} {LastName}".Trim();
        }
    }
}
