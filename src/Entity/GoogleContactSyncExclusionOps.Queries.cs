/*
 * Takes both query texts from the Queries.ContactSyncExclusions constants instead of defining its
 * own.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public partial class GoogleContactSyncExclusionOps
    {
        private const string ExclusionsQuery = Queries.ContactSyncExclusions.LoadAllQuery;

        private const string ExclusionQuery = Queries.ContactSyncExclusions.LoadByUserIdAndEntityId;
    }
}
