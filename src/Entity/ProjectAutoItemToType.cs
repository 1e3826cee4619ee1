/*
 * Links one auto item (AutoItemId) to one type (TypeId). Fields gives the AutoItemId column name
 * as a string for building queries.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectAutoItemToType
    {
        public Guid Id { get; set; }
        public Guid AutoItemId { get; set; }
        public Guid TypeId { get; set; }
        public bool IsRemoved { get; set; }

        public static class Fields
        {
            public const string AutoItemId = "AutoItemId";
        }
    }
}
