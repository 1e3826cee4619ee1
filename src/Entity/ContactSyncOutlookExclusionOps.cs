/*
 * Reads and writes one user's Outlook-side contact sync exclusion flags, with parameters bound as
 * @userId and @entityId. LoadAll returns the stored rows as OutlookSyncExclusion.
 * AddContactSyncExclusions upserts each item: it loads the row for the user and entity, then
 * overwrites its three flags or inserts a new row.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactSyncOutlookExclusionOps
    {
        public static IList<OutlookSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@userId", userId);

            return EntityDao.LoadAll<OutlookSyncExclusion>(access, Queries.ContactSyncOutlookExclusions.LoadAllQuery, parameters);
        }

        public static void AddContactSyncExclusions(Access access, Guid userId, IList<OutlookSyncExclusion> exclusions)
        {
            // An empty list writes nothing; each item costs one lookup and then one update or one
            // insert.
            foreach (OutlookSyncExclusion exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add("@userId", userId);
                p.Add("@entityId", exclusion.EntityId);

                // A null result means no row exists for this user and entity, so the else branch
                // creates one.
                ContactSyncOutlookExclusion ex = EntityDao.Load<ContactSyncOutlookExclusion>(access, Queries.ContactSyncOutlookExclusions.LoadByUserIdAndEntityId, p);
                if (ex != null)
                {
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<ContactSyncOutlookExclusion>.Update(access, ex);
                }
                else
                {
                    ex = new ContactSyncOutlookExclusion { UserId = userId, EntityId = exclusion.EntityId, ExcludeAdd = exclusion.ExcludeAdd, ExcludeDelete = exclusion.ExcludeDelete, ExcludeUpdate = exclusion.ExcludeUpdate };
                    EntityDao<ContactSyncOutlookExclusion>.Insert(access, ex);
                }
            }
        }
    }
}
