/*
 * Reads and writes one user's per-contact sync exclusion flags. It binds parameters as @userId and
 * @entityId, not @User_Id as the category ops do, so the queries must use these names. Each item
 * is upserted: the stored row is looked up and its three flags are updated, or a new row is
 * inserted.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactSyncExclusionOps
    {
        public static IList<ObjectSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@userId", userId);

            return EntityDao.LoadAll<ObjectSyncExclusion>(access, Queries.ContactSyncExclusions.LoadAllQuery, parameters);
        }

        public static void AddContactSyncExclusions(Access access, Guid userId, IList<ObjectSyncExclusion> exclusions)
        {
            // An empty list writes nothing; each item costs one lookup and then one update or one
            // insert.
            foreach (ObjectSyncExclusion exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add("@userId", userId);
                p.Add("@entityId", exclusion.EntityId);

                // A null result means no row exists for this user and entity, so the else branch
                // creates one.
                ContactSyncExclusion ex = EntityDao.Load<ContactSyncExclusion>(access, Queries.ContactSyncExclusions.LoadByUserIdAndEntityId, p);
                if (ex != null)
                {
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<ContactSyncExclusion>.Update(access, ex);
                }
                else
                {
                    ex = new ContactSyncExclusion { UserId = userId, EntityId = exclusion.EntityId, ExcludeAdd = exclusion.ExcludeAdd, ExcludeDelete = exclusion.ExcludeDelete, ExcludeUpdate = exclusion.ExcludeUpdate };
                    EntityDao<ContactSyncExclusion>.Insert(access, ex);
                }
            }
        }
    }
}
