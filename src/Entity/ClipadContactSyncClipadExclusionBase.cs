/*
 * Gives ClipadContactSyncClipadExclusion the static data access methods of EntityDao, typed to it.
 */
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Object.Utils;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadContactSyncClipadExclusionBase : PELDEBEX.ServerCluster.Database.EntityDao<ClipadContactSyncClipadExclusion>
    {
    }
}
