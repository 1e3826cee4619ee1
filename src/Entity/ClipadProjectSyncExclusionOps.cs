/*
 * Reads and upserts per-user sync exclusion flags, stored as ClipadProjectSyncExclusion rows and
 * exchanged with callers as ObjectSyncExclusion objects. The structure matches the
 * ClipadSyncExclusion variant, but it uses the Queries.ClipadProjectSyncExclusions queries. Each
 * incoming item becomes an insert or an update, keyed by user id and entity id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectSyncExclusionOps
    {
        public static IList<ObjectSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("userId", userId);
            return EntityDao.LoadAll<ObjectSyncExclusion>(access, Queries.ClipadProjectSyncExclusions.LoadAllQuery, parameters);
        }

        public static void AddClipadProjectSyncExclusions(Access access, Guid userId, IList<ObjectSyncExclusion> exclusions)
        {
            // An empty list does nothing. Each item gets its own lookup, followed by exactly one
            // Update or Insert.
            foreach (ObjectSyncExclusion e in exclusions)
            {
                Parameters parameters = new Parameters();
                parameters.Add("userId", userId);
                parameters.Add("entityId", e.EntityId);
                ClipadProjectSyncExclusion exclusion = EntityDao.Load<ClipadProjectSyncExclusion>(access, Queries.ClipadProjectSyncExclusions.LoadByUserIdAndEntityId, parameters);
                if (exclusion != null)
                {
                    // Existing rows keep their keys and receive only the three Exclude flags from
                    // the item.
                    exclusion.ExcludeAdd = e.ExcludeAdd;
                    exclusion.ExcludeDelete = e.ExcludeDelete;
                    exclusion.ExcludeUpdate = e.ExcludeUpdate;
                    EntityDao<ClipadProjectSyncExclusion>.Update(access, exclusion);
                }
                else
                {
                    // New rows take UserId from the argument, so every row written by one call
                    // belongs to the same user.
                    exclusion = new ClipadProjectSyncExclusion
                    {
                        UserId = userId,
                        EntityId = e.EntityId,
                        ExcludeAdd = e.ExcludeAdd,
                        ExcludeDelete = e.ExcludeDelete,
                        ExcludeUpdate = e.ExcludeUpdate
                    };
                    EntityDao<ClipadProjectSyncExclusion>.Insert(access, exclusion);
                }
            }
        }
    }
}
