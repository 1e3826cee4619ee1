/*
 * Project record with owner, status, priority, dates, edit permissions and audit fields. When
 * EntityDao fills it, each column sets the property of the same name, and a NULL column leaves the
 * property at its default.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class Project : ProjectBase
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string TicketId { get; set; }
        public Guid OwnerId { get; set; }
        /// <summary>
        /// Nullable, so NULL reads as null rather than Guid.Empty; PropertyId behaves the same way.
        /// </summary>
        public Guid? TypeId { get; set; }
        public int Status { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// StartDate, DueDate and Timestamp are nullable, so NULL reads as null and not
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? DueDate { get; set; }
        public int PercentComplete { get; set; }
        public bool AllowEditStatus { get; set; }
        public bool AllowEditPercentComplete { get; set; }
        public bool AllowEditAll { get; set; }
        public bool AllowItemPanels { get; set; }
        public Guid? PropertyId { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime? Timestamp { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public bool RequireReIndex { get; set; }
        public string Revision { get; set; }
        public DateTime? IndexUpdateTime { get; set; }
    }
}
