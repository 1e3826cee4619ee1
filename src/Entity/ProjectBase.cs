/*
 * Empty EntityDao subclass typed to Project; it adds no members.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectBase : EntityDao<Project>
    {
    }
}
