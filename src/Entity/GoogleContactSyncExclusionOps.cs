/*
 * Stores per-user contact sync exclusion flags. LoadAll reads a user's exclusions through the
 * exclusions query filtered by user id. AddGoogleContactSyncExclusions writes a given list back as
 * an upsert keyed on user id and entity id, so each incoming ObjectSyncExclusion either updates a
 * matching stored ContactSyncExclusion row or inserts a new one.
 */
using System;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public partial class GoogleContactSyncExclusionOps
    {
        public static System.Collections.Generic.IList<ObjectSyncExclusion> LoadAll(Access access, Guid userId)
        {
            Parameters p = new Parameters();
            p.Add(ContactSyncExclusion.Fields.UserId, userId);

            return EntityDao.LoadAll<ObjectSyncExclusion>(access, ExclusionsQuery, p);
        }

        public static void AddGoogleContactSyncExclusions(Access access, Guid userId, System.Collections.Generic.IList<ObjectSyncExclusion> exclusions)
        {
            foreach (var exclusion in exclusions)
            {
                Parameters p = new Parameters();
                p.Add(ContactSyncExclusion.Fields.UserId, userId);
                p.Add(ContactSyncExclusion.Fields.EntityId, exclusion.EntityId);

                // Looks up the single row for this user and entity; a null result means no row
                // exists yet, so the else branch inserts one. Stored rows whose entity id is
                // absent from the list are left unchanged.
                var ex = EntityDao.Load<ContactSyncExclusion>(access, ExclusionQuery, p);

                if (ex != null) // Update existing entry
                {
                    ex.ExcludeAdd = exclusion.ExcludeAdd;
                    ex.ExcludeDelete = exclusion.ExcludeDelete;
                    ex.ExcludeUpdate = exclusion.ExcludeUpdate;
                    ContactSyncExclusionBase.Update(access, ex);
                }
                else // Add new entry
                {
                    ex = new ContactSyncExclusion
                             {
                                 UserId = userId,
                                 EntityId = exclusion.EntityId,
                                 ExcludeAdd = exclusion.ExcludeAdd,
                                 ExcludeDelete = exclusion.ExcludeDelete,
                                 ExcludeUpdate = exclusion.ExcludeUpdate
                             };
                    ContactSyncExclusionBase.Insert(access, ex);
                }
            }
        }
    }
}
