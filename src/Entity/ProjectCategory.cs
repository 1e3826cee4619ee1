/*
 * Id and name pair for a project category.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectCategory
    {
        public Guid Id { get; set; }
        public string CategoryName { get; set; }
    }
}
