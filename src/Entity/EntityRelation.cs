using System;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Relation of type Type from the left entity to the right entity.
    /// </summary>
    public class EntityRelation : EntityRelationBase
    {
        public Guid Id { get; set; }
        public EntityType LeftType { get; set; }
        public Guid LeftId { get; set; }
        public EntityType RightType { get; set; }
        public Guid RightId { get; set; }
        /// <summary>
        /// EntityRelationOps neither sets this on insert nor matches on it when deleting.
        /// </summary>
        public Guid? RightId2 { get; set; }
        public EntityRelationType Type { get; set; }
        public bool IsRemoved { get; set; }
        /// <summary>
        /// Nullable, but rows added through EntityRelationOps.Insert always get the current UTC
        /// time.
        /// </summary>
        public DateTime? CreateTime { get; set; }
    }
}
