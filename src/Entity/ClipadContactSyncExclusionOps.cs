/*
 * Loads and saves a user's ObjectSyncExclusion settings against ClipadContactSyncExclusion rows,
 * in the same shape as ClipadContactSyncClipadExclusionOps. LoadAll runs a shared named query.
 * AddClipadContactSyncExclusions upserts one row per incoming exclusion, matched on UserId and
 * EntityId.
 */
using System.Collections.Generic;
using System;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadContactSyncExclusionOps
    {
        public static IList<ObjectSyncExclusion> LoadAll(
            Access access,
            Guid userId)
        {
            Parameters param = new Parameters();
            param.Add("UserId", userId);

            string query = Queries.ClipadContactSyncExclusions.LoadAllQuery;
            // Results come back as ObjectSyncExclusion objects, not the entity type.
            return EntityDao.LoadAll<ObjectSyncExclusion>(access, query, param, Constants.Timeout120);
        }

        public static void AddClipadContactSyncExclusions(
            Access access,
            Guid userId,
            IList<ObjectSyncExclusion> exclusions)
        {
            // Each item costs one read and one write; an empty list writes nothing.
            foreach (var exclusion in exclusions)
            {
                Parameters param = new Parameters();
                param.Add("UserId", userId);
                param.Add("EntityId", exclusion.EntityId);

                string query = @" WHERE UserId = :UserId AND EntityId = :EntityId";
                // A found row keeps its Id and IsRemoved and only has its three flags replaced;
                // otherwise a new row is inserted.
                var syncExcl = EntityDao.Load<ClipadContactSyncExclusion>(access, query, param);
                if (syncExcl != null)
                {
                    syncExcl.ExcludeAdd = exclusion.ExcludeAdd;
                    syncExcl.ExcludeDelete = exclusion.ExcludeDelete;
                    syncExcl.ExcludeUpdate = exclusion.ExcludeUpdate;
                    ClipadContactSyncExclusionBase.Update(access, syncExcl);
                }
                else
                {
                    // Id and IsRemoved are not set here; only the user, the entity and the three
                    // flags are filled.
                    var e = new ClipadContactSyncExclusion
                    {
                        UserId = userId,
                        EntityId = exclusion.EntityId,
                        ExcludeAdd = exclusion.ExcludeAdd,
                        ExcludeDelete = exclusion.ExcludeDelete,
                        ExcludeUpdate = exclusion.ExcludeUpdate,
                    };
                    ClipadContactSyncExclusionBase.Insert(access, e);
                }
            }
        }
    }
}
