/*
 * Summarises a project: its id, name and owner; which parts may be edited (status, percent
 * complete, all fields, item panels); and its type, status, priority, dates, progress and disabled
 * flag.
 */
using System;

namespace PELDEBEX.ServerCluster.Object
{
    public class ProjectShort
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid OwnerId { get; set; }
        public bool AllowEditStatus { get; set; }
        public bool AllowEditPercentComplete { get; set; }
        public bool AllowEditAll { get; set; }
        public bool AllowItemPanels { get; set; }
        /// <summary>
        /// IconIndex, TypeId, both dates and Timestamp are nullable, so a project can lack any of
        /// them.
        /// </summary>
        public int? IconIndex { get; set; }
        public string TypeName { get; set; }
        public Guid? TypeId { get; set; }
        public int Status { get; set; }
        public int Priority { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? DueDate { get; set; }
        public int PercentComplete { get; set; }
        public DateTime? Timestamp { get; set; }
        public bool IsDisabled { get; set; }
    }
}
