/*
 * Reads and writes one user's per-entity sync exclusions, each holding add, delete and update
 * flags. Loading returns the user's rows as common exclusion objects. Saving walks the given list
 * and, for each entity, either overwrites the flags on the stored row or inserts a new row.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    using System;
    using System.Collections.Generic;
    using Database;

    public class ProjectSyncExclusionOps
    {
        public static IList<Common.ObjectSyncExclusion> LoadAll(Access access, Guid userId)
        {
            var parameters = new Parameters();
            parameters.Add("@userId", userId);

            return EntityDao.LoadAll<Common.ObjectSyncExclusion>(access, Queries.ProjectSyncExclusions.LoadAllQuery, parameters, Constants.Timeout120);
        }

        /// <summary>
        /// An empty list does nothing, and a null list throws when the loop enumerates it.
        /// </summary>
        public static void AddProjectSyncExclusions(Access access, Guid userId, IList<Common.ObjectSyncExclusion> exclusions)
        {
            foreach (var exclusion in exclusions)
            {
                // first check if the exclusion exists
                var parameters = new Parameters();
                parameters.Add("@userId", userId);
                parameters.Add("@EntityId", exclusion.EntityId);
                // The lookup is keyed on both user and entity id, so another user's exclusion for
                // the same entity does not match.
                var existingExclusion = EntityDao.Load<ProjectSyncExclusion>(access, Queries.ProjectSyncExclusions.LoadByUserIdAndEntityId, parameters, Constants.Timeout30);

                // Only the three flags are copied onto the found row, because its user and entity
                // ids already equal the lookup keys.
                if (existingExclusion != null)
                {
                    // update exclusion
                    existingExclusion.ExcludeAdd = exclusion.ExcludeAdd;
                    existingExclusion.ExcludeDelete = exclusion.ExcludeDelete;
                    existingExclusion.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<ProjectSyncExclusion>.Update(access, existingExclusion);
                }
                else
                {
                    // insert new exclusion
                    var insertExclusion = new ProjectSyncExclusion {UserId = userId};
                    insertExclusion.EntityId = exclusion.EntityId;
                    insertExclusion.ExcludeAdd = exclusion.ExcludeAdd;
                    insertExclusion.ExcludeDelete = exclusion.ExcludeDelete;
                    insertExclusion.ExcludeUpdate = exclusion.ExcludeUpdate;
                    EntityDao<ProjectSyncExclusion>.Insert(access, insertExclusion);
                }
            }
        }
    }
}
