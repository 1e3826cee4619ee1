/*
 * Empty subclass of EntityDao bound to CategorySyncOutlookExclusion, inheriting all its data
 * access.
 */
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CategorySyncOutlookExclusionBase : EntityDao<CategorySyncOutlookExclusion>
    {
    }
}
