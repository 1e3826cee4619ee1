/*
 * Applies the same exclusion logic to GoogleSyncExclusion records. LoadAll returns a user's
 * exclusions from the exclusions query. AddGoogleContactSyncExclusions upserts each given
 * exclusion as a GoogleContactSyncGoogleExclusion row keyed on user id and entity id, writing
 * through GoogleContactSyncGoogleExclusionBase, whose Update and Insert come from EntityDao.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public partial class GoogleContactSyncGoogleExclusionOps
    {
        public static System.Collections.Generic.IList<GoogleSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters p = new Parameters();
            p.Add(GoogleContactSyncGoogleExclusion.Fields.UserId, userId);

            return EntityDao.LoadAll<GoogleSyncExclusion>(access, ExclusionsQuery, p);
        }

        public static void AddGoogleContactSyncExclusions(Access access, Guid userId, System.Collections.Generic.IList<GoogleSyncExclusion> exclusions)
        {
            // An empty list writes nothing, and there is no delete step, so exclusions missing
            // from the list keep their stored flags.
            foreach (var exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add(GoogleContactSyncGoogleExclusion.Fields.UserId, userId);
                p.Add(GoogleContactSyncGoogleExclusion.Fields.EntityId, exclusion.EntityId);

                var ex = EntityDao.Load<GoogleContactSyncGoogleExclusion>(access, ExclusionQuery, p);

                if (ex != null) // Update existing entry
                {
                    // Only the three exclude flags are overwritten; the row keeps the user and
                    // entity id it was matched on.
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    GoogleContactSyncGoogleExclusionBase.Update(access, ex);
                }
                else // Add new entry
                {
                    ex = new GoogleContactSyncGoogleExclusion
                             {
                                 UserId = userId,
                                 EntityId = exclusion.EntityId,
                                 ExcludeAdd = exclusion.ExcludeAdd,
                                 ExcludeDelete = exclusion.ExcludeDelete,
                                 ExcludeUpdate = exclusion.ExcludeUpdate
                             };
                    GoogleContactSyncGoogleExclusionBase.Insert(access, ex);
                }
            }
        }
    }
}
