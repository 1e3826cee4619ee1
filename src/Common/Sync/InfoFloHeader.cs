using System;

namespace PELDEBEX.ServerCluster.Common.Sync
{
    /// <summary>
    /// Sync header of one entity: its id and when it was last modified.
    /// </summary>
    public class InfoFloHeader
    {
        public Guid Id { get; set; }
        /// <summary>
        /// This is not nullable, so a NULL column filled by EntityDao leaves DateTime.MinValue.
        /// </summary>
        public DateTime ModifiedOn { get; set; }
    }
}
