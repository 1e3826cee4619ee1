/*
 * Declares only an Id property of its own.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectProperty : ProjectPropertyBase
    {
        public Guid Id { get; set; }
    }
}
