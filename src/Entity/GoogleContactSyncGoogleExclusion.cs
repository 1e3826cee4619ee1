/*
 * Per-user exclusion record for one entity: three flags to skip add, delete or update, plus Id and
 * IsRemoved. Fields gives the UserId and EntityId column names as strings.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class GoogleContactSyncGoogleExclusion : GoogleContactSyncGoogleExclusionBase
    {
        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public Guid EntityId { get; set; }
        public bool ExcludeAdd { get; set; }
        public bool ExcludeDelete { get; set; }
        public bool ExcludeUpdate { get; set; }
        public bool IsRemoved { get; set; }

        public static class Fields
        {
            public const string UserId = "UserId";
            public const string EntityId = "EntityId";
        }
    }
}
