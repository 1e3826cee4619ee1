/*
 * Reads and upserts per-user sync exclusion flags, stored as ClipadProjectSyncClipadExclusion rows
 * and exchanged with callers as ClipadSyncExclusion objects. LoadAll returns all of one user's
 * rows through a named query. AddClipadProjectSyncExclusions writes each incoming item as an
 * insert or an update, keyed by user id and entity id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectSyncClipadExclusionOps
    {
        public static IList<ClipadSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("userId", userId);
            return EntityDao.LoadAll<ClipadSyncExclusion>(access, Queries.ClipadProjectSyncClipadExclusions.LoadAllQuery, parameters);
        }

        public static void AddClipadProjectSyncExclusions(Access access, Guid userId, IList<ClipadSyncExclusion> exclusions)
        {
            // An empty list does nothing. Each item is looked up, and then inserted or updated,
            // before the next item is handled.
            foreach (ClipadSyncExclusion e in exclusions)
            {
                Parameters parameters = new Parameters();
                parameters.Add("userId", userId);
                parameters.Add("entityId", e.EntityId);
                ClipadProjectSyncClipadExclusion exclusion = EntityDao.Load<ClipadProjectSyncClipadExclusion>(access, Queries.ClipadProjectSyncClipadExclusions.LoadByUserIdAndEntityId, parameters);
                if (exclusion != null)
                {
                    // For an existing row, only the three Exclude flags are overwritten; UserId
                    // and EntityId stay as loaded.
                    exclusion.ExcludeAdd = e.ExcludeAdd;
                    exclusion.ExcludeDelete = e.ExcludeDelete;
                    exclusion.ExcludeUpdate = e.ExcludeUpdate;
                    EntityDao<ClipadProjectSyncClipadExclusion>.Update(access, exclusion);
                }
                else
                {
                    // A new row takes UserId from the method argument, not from the incoming item.
                    exclusion = new ClipadProjectSyncClipadExclusion
                    {
                        UserId = userId,
                        EntityId = e.EntityId,
                        ExcludeAdd = e.ExcludeAdd,
                        ExcludeDelete = e.ExcludeDelete,
                        ExcludeUpdate = e.ExcludeUpdate
                    };
                    EntityDao<ClipadProjectSyncClipadExclusion>.Insert(access, exclusion);
                }
            }
        }
    }
}
