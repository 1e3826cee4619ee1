/*
 * Data-access class whose Update and Insert persist GoogleContactSyncGoogleExclusion rows for the
 * Ops upsert.
 */
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class GoogleContactSyncGoogleExclusionBase : EntityDao<GoogleContactSyncGoogleExclusion>
    {
    }
}
