/*
 * Reads and writes one user's per-category sync exclusion flags. LoadAll returns the stored rows
 * as ObjectSyncExclusion. AddCategorySyncExclusions upserts each item: it loads the stored row for
 * the user and entity, then either updates its three flags or inserts a new row.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CategorySyncExclusionOps
    {
        public static IList<ObjectSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", userId);

            return EntityDao.LoadAll<ObjectSyncExclusion>(access, Queries.CategorySyncExclusions.LoadAllQuery, parameters);
        }

        public static void AddCategorySyncExclusions(Access access, Guid userId, IList<ObjectSyncExclusion> exclusions)
        {
            // An empty list writes nothing; each item costs one lookup and then one update or one
            // insert.
            foreach (ObjectSyncExclusion exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add("@User_Id", userId);
                p.Add("@Entity_Id", exclusion.EntityId);

                // A null result means no row exists for this user and entity, so the else branch
                // creates one.
                CategorySyncExclusion ex = EntityDao.Load<CategorySyncExclusion>(access, Queries.CategorySyncExclusions.LoadQuery, p);
                if (ex != null)
                {
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<CategorySyncExclusion>.Update(access, ex);
                }
                else
                {
                    ex = new CategorySyncExclusion { UserId = userId, EntityId = exclusion.EntityId, ExcludeAdd = exclusion.ExcludeAdd, ExcludeDelete = exclusion.ExcludeDelete, ExcludeUpdate = exclusion.ExcludeUpdate };
                    EntityDao<CategorySyncExclusion>.Insert(access, ex);
                }
            }
        }
    }
}
