/*
 * Gives ProjectSyncExclusion the generic entity data access base, with no added members.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    using Database;

    public class ProjectSyncExclusionBase : EntityDao<ProjectSyncExclusion>
    {
    }
}
