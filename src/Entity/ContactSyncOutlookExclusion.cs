/*
 * Per-user record holding the add, delete and update exclusion flags for one entity, plus Id and
 * an IsRemoved flag.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactSyncOutlookExclusion : ContactSyncOutlookExclusionBase
    {
        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public Guid EntityId { get; set; }
        public bool ExcludeAdd { get; set; }
        public bool ExcludeDelete { get; set; }
        public bool ExcludeUpdate { get; set; }
        public bool IsRemoved { get; set; }
    }
}
