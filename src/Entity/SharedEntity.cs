using System;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// An entity (EntityType, EntityId) shared with a user (UserId) through a category (CategoryId).
    /// </summary>
    public class SharedEntity : SharedEntityBase
    {
        public Guid Id { get; set; }
        public Guid CategoryId { get; set; }
        /// <summary>
        /// Queries match this by its enum name through ToString, so renaming a member stops
        /// matching rows saved under the old name.
        /// </summary>
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public Guid UserId { get; set; }
        public Guid SharedWith { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime? Timestamp { get; set; }
    }
}
