using System;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// Reference to any entity: its type and id.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Guid.Empty and Contact, the zero enum value, until set.
        /// </summary>
        public Guid Id { get; set; }
        public EntityType EntityType { get; set; }
    }
}
