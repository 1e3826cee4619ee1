/*
 * Loads and saves a user's ClipadSyncExclusion settings against ClipadContactSyncClipadExclusion
 * rows. LoadAll runs a shared named query. AddClipadContactSyncExclusions upserts one row per
 * incoming exclusion, matched on UserId and EntityId.
 */
using System.Collections.Generic;
using System;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadContactSyncClipadExclusionOps
    {
        public static IList<ClipadSyncExclusion> LoadAll(
            Access access,
            Guid userId)
        {
            Parameters param = new Parameters();
            param.Add("UserId", userId);

            string query = Queries.ClipadContactSyncClipadExclusions.LoadAllQuery;
            // Results are mapped into ClipadSyncExclusion objects, not the entity type.
            return EntityDao.LoadAll<ClipadSyncExclusion>(access, query, param, Constants.Timeout120);
        }

        public static void AddClipadContactSyncExclusions(
            Access access,
            Guid userId,
            IList<ClipadSyncExclusion> exclusions)
        {
            // An empty list does nothing; each item costs one read and one write.
            foreach (var exclusion in exclusions)
            {
                Parameters param = new Parameters();
                param.Add("UserId", userId);
                param.Add("EntityId", exclusion.EntityId);

                string query = @" WHERE UserId = :UserId AND EntityId = :EntityId";
                // A found row keeps its Id and IsRemoved and only has its three flags replaced.
                var syncExcl = EntityDao.Load<ClipadContactSyncClipadExclusion>(access, query, param);
                if (syncExcl != null)
                {
                    syncExcl.ExcludeAdd = exclusion.ExcludeAdd;
                    syncExcl.ExcludeDelete = exclusion.ExcludeDelete;
                    syncExcl.ExcludeUpdate = exclusion.ExcludeUpdate;
                    ClipadContactSyncClipadExclusionBase.Update(access, syncExcl);
                }
                else
                {
                    // Id and IsRemoved are not set here; only the user, the entity and the three
                    // flags are filled.
                    var e = new ClipadContactSyncClipadExclusion
                    {
                        UserId = userId,
                        EntityId = exclusion.EntityId,
                        ExcludeAdd = exclusion.ExcludeAdd,
                        ExcludeDelete = exclusion.ExcludeDelete,
                        ExcludeUpdate = exclusion.ExcludeUpdate,
                    };
                    ClipadContactSyncClipadExclusionBase.Insert(access, e);
                }
            }
        }
    }
}
