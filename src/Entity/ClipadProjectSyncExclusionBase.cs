/*
 * Empty EntityDao subclass typed to ClipadProjectSyncExclusion; it adds no members.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectSyncExclusionBase : EntityDao<ClipadProjectSyncExclusion>
    {
    }
}
