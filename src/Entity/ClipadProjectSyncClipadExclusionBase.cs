/*
 * Empty EntityDao subclass typed to ClipadProjectSyncClipadExclusion; it adds no members.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectSyncClipadExclusionBase : EntityDao<ClipadProjectSyncClipadExclusion>
    {
    }
}
