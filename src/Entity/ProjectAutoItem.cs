using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectAutoItem
    {
        public ProjectAutoItem()
        {
            // Starts empty, so the Ops code can add and filter MetaTypes without a null check.
            MetaTypes = new List<MetaType>();
        }

        public Guid Id { get; set; }
        public bool IsRemoved { get; set; }

        /// <summary>
        /// Project categories of the item, kept in ProjectAutoItemToType (not a column).
        /// </summary>
        public List<MetaType> MetaTypes { get; set; }
    }
}
