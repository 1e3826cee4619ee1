/*
 * Gives ClipadContactSyncExclusion the static data access methods of EntityDao.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadContactSyncExclusionBase : PELDEBEX.ServerCluster.Database.EntityDao<ClipadContactSyncExclusion>
    {
    }
}
