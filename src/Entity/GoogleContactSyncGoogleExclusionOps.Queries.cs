/*
 * Query texts for one user's active exclusions, all of them or the one for an entity; rows with
 * IsRemoved set are left out.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public partial class GoogleContactSyncGoogleExclusionOps
    {
        /// <summary>
        /// Selects only EntityId and the three flags, so any other property of a filled object
        /// keeps its default.
        /// </summary>
        private const string ExclusionsQuery = @"
                Select EntityId,ExcludeAdd,ExcludeUpdate,ExcludeDelete From GoogleContactSyncGoogleExclusion where UserId=@UserId And IsRemoved=0
                ";

        private const string ExclusionQuery = "Select * From GoogleContactSyncGoogleExclusion where UserId=@UserId and EntityId=@EntityId And IsRemoved=0";
    }
}
