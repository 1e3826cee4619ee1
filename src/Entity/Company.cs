/*
 * Company record with owner, status flags, priority, audit fields and index state. When EntityDao
 * fills it, a NULL column leaves the property at its default.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class Company : CompanyBase
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Homepage { get; set; }
        public Guid OwnerId { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRemoved { get; set; }
        public bool IsPurchased { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// Nullable, so a NULL column reads as null rather than DateTime.MinValue; IndexUpdateTime
        /// behaves the same way.
        /// </summary>
        public DateTime? LastActivityTime { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public bool RequireReIndex { get; set; }
        public bool RequireCheckReIndex { get; set; }
        public string Revision { get; set; }
        public DateTime? IndexUpdateTime { get; set; }
    }
}
