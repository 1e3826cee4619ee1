using System;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>
    /// Which sync operations are excluded for one entity.
    /// </summary>
    public class ObjectSyncExclusion
    {
        /// <summary>
        /// EntityDao fills these by column name, and it skips any column without a matching
        /// property.
        /// </summary>
        public Guid EntityId { get; set; }
        public bool ExcludeAdd { get; set; }
        public bool ExcludeDelete { get; set; }
        public bool ExcludeUpdate { get; set; }
    }
}
