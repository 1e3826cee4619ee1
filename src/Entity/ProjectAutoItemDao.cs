/*
 * Gives ProjectAutoItem the static table operations of EntityDao<ProjectAutoItem>.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectAutoItemDao : EntityDao<ProjectAutoItem>
    {
    }
}
