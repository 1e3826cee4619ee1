/*
 * Query texts for auto items and their type links. Each reads only rows whose IsRemoved is 0, and
 * the last one also filters by @AutoItemId.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public static partial class ProjectAutoItemOps
    {
        private const string AutoItemQuery = "Select * From ProjectAutoItem where IsRemoved=0";

        private const string AutoItemTypesQuery = "Select * From ProjectAutoItemToType where IsRemoved=0";

        private const string AutoItemTypesByAutoItemQuery = "Select * From ProjectAutoItemToType where AutoItemId=@AutoItemId And IsRemoved=0";
    }
}
