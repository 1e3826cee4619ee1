/*
 * Empty EntityDao subclass typed to ProjectProperty; it adds no members.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectPropertyBase : EntityDao<ProjectProperty>
    {
    }
}
