/*
 * Gives ContactSyncExclusion the static data access methods of EntityDao.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactSyncExclusionBase : PELDEBEX.ServerCluster.Database.EntityDao<ContactSyncExclusion>
    {
    }
}
