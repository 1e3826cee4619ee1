/*
 * Gives ProjectAutoItemToType the static table operations of EntityDao<ProjectAutoItemToType>.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectAutoItemToTypeDao : EntityDao<ProjectAutoItemToType>
    {
    }
}
