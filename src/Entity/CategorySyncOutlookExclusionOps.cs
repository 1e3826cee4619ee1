/*
 * Reads and writes one user's Outlook-side category sync exclusion flags. LoadAll returns the
 * stored rows as OutlookSyncExclusion. AddCategorySyncExclusions upserts each item: it loads the
 * stored row for the user and entity, then overwrites its add, delete and update flags or inserts
 * a new row.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CategorySyncOutlookExclusionOps
    {
        public static IList<OutlookSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", userId);

            return EntityDao.LoadAll<OutlookSyncExclusion>(access, Queries.CategorySyncOutlookExclusions.LoadAllQuery, parameters);
        }

        public static void AddCategorySyncExclusions(Access access, Guid userId, IList<OutlookSyncExclusion> exclusions)
        {
            // An empty list writes nothing; each item costs one lookup and then one update or one
            // insert.
            foreach (OutlookSyncExclusion exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add("@User_Id", userId);
                p.Add("@Entity_Id", exclusion.EntityId);

                // A null result means no row exists for this user and entity, so the else branch
                // creates one.
                CategorySyncOutlookExclusion ex = EntityDao.Load<CategorySyncOutlookExclusion>(access, Queries.CategorySyncOutlookExclusions.LoadQuery, p);
                if (ex != null)
                {
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<CategorySyncOutlookExclusion>.Update(access, ex);
                }
                else
                {
                    ex = new CategorySyncOutlookExclusion { UserId = userId, EntityId = exclusion.EntityId, ExcludeAdd = exclusion.ExcludeAdd, ExcludeDelete = exclusion.ExcludeDelete, ExcludeUpdate = exclusion.ExcludeUpdate };
                    EntityDao<CategorySyncOutlookExclusion>.Insert(access, ex);
                }
            }
        }
    }
}
