/*
 * An id and name pair; ProjectAutoItem keeps a list of these.
 */
using System;

namespace PELDEBEX.ServerCluster.Common
{
    public class MetaType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
