/*
 * Keeps project auto items and their links to project categories, exposed as meta types, in step.
 * LoadAll reads items, link rows and categories in three queries and joins them in memory. Save
 * inserts an item and then one link row per meta type. Update compares the item's MetaTypes with
 * its stored links, inserting new links and flagging dropped ones as removed. Remove flags the
 * item and all its links as removed instead of deleting rows.
 */
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public static partial class ProjectAutoItemOps
    {
        /// <summary>
        /// Adds autoItem meta types
        /// </summary>
        /// <param name="access">Access</param>
        /// <returns>Data list</returns>
        public static System.Collections.Generic.IList<ProjectAutoItem> LoadAll(Access access)
        {
            var autoItems = EntityDao.LoadAll<ProjectAutoItem>(access, AutoItemQuery, null);

            var autoItemTypes = EntityDao.LoadAll<ProjectAutoItemToType>(access, AutoItemTypesQuery, new Parameters());
            // ToLookup groups link rows by item id; indexing a missing key yields an empty
            // sequence, so items without links end up with no meta types.
            var metaTypesLookup = autoItemTypes.ToLookup(q => q.AutoItemId);

            var categories = EntityDao<ProjectCategory>.LoadAll(access);
            // Categories become MetaType objects keyed by Id; ToDictionary throws if two
            // categories share an Id.
            var projectCategoriesLookup = categories.Select(q => new MetaType { Id = q.Id, Name = q.CategoryName }).ToDictionary(q => q.Id);

            foreach (var autoItem in autoItems)
            {
                var typeEntities = metaTypesLookup[autoItem.Id];
                foreach (var type in typeEntities)
                {
                    // A link whose TypeId has no loaded category makes this indexer throw
                    // KeyNotFoundException.
                    autoItem.MetaTypes.Add(projectCategoriesLookup[type.TypeId]);
                }
            }

            return autoItems;
        }

        /// <summary>
        /// Updates and removes autoItem meta type references
        /// </summary>
        /// <param name="access">Access</param>
        /// <param name="projectAutoItem">Data</param>
        public static void Update(Access access, ProjectAutoItem projectAutoItem)
        {
            ProjectAutoItemDao.Update(access, projectAutoItem);   // Update

            Parameters p = new Parameters();
            p.Add(ProjectAutoItemToType.Fields.AutoItemId, projectAutoItem.Id);

            var projectAutoItemToTypes = EntityDao.LoadAll<ProjectAutoItemToType>(access, AutoItemTypesByAutoItemQuery, p);

            // Inserts new autoitem types 
            var freshTypes = projectAutoItem.MetaTypes.Where(m => projectAutoItemToTypes.All(p1 => p1.TypeId != m.Id)).ToList();
            // Example: with stored links {1, 2} and MetaTypes {2, 3}, a link for 3 is inserted
            // here, link 1 is flagged below, and link 2 is untouched. A type id listed twice in
            // MetaTypes is inserted twice.
            foreach (var metaType in freshTypes)
            {
                ProjectAutoItemToType obj = new ProjectAutoItemToType { AutoItemId = projectAutoItem.Id, TypeId = metaType.Id };
                ProjectAutoItemToTypeDao.Insert(access, obj);
            }

            // Removes unused 
            var removableTypes = projectAutoItemToTypes.Where(p1 => projectAutoItem.MetaTypes.All(m => m.Id != p1.TypeId)).ToList();
            foreach (var metaType in removableTypes)
            {
                // Dropped links are soft-deleted by setting IsRemoved and saving the row, not by
                // deleting it.
                metaType.IsRemoved = true;
                ProjectAutoItemToTypeDao.Update(access, metaType);
            }
        }

        /// <summary>
        /// Removes autoitem and references to meta data type
        /// </summary>
        /// <param name="access">Access</param>
        /// <param name="projectAutoItem">Data</param>
        public static void Remove(Access access, ProjectAutoItem projectAutoItem)
        {
            projectAutoItem.IsRemoved = true;
            ProjectAutoItemDao.Update(access, projectAutoItem);

            var p = new Parameters();
            p.Add(ProjectAutoItemToType.Fields.AutoItemId, projectAutoItem.Id);

            var projectAutoItemToTypes = EntityDao.LoadAll<ProjectAutoItemToType>(access, AutoItemTypesByAutoItemQuery, p);

            foreach (var types in projectAutoItemToTypes)
            {
                types.IsRemoved = true;
                ProjectAutoItemToTypeDao.Update(access, types);
            }
        }


        /// <summary>
        ///  Inserts AutoItem and reference to meta data types
        /// </summary>
        /// <param name="access">Access</param>
        /// <param name="projectAutoItem">Data</param>
        public static void Save(Access access, ProjectAutoItem projectAutoItem)
        {
            // Insert returns the new item's id, which every link row needs, so the item must be
            // inserted before its links.
            var id = ProjectAutoItemDao.Insert(access, projectAutoItem);

            foreach (var type in projectAutoItem.MetaTypes)
            {
                ProjectAutoItemToType obj = new ProjectAutoItemToType { AutoItemId = id, TypeId = type.Id };
                ProjectAutoItemToTypeDao.Insert(access, obj);
            }
        }
    }
}
