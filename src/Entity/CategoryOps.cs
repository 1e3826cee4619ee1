/*
 * Reads and writes category rows through the shared EntityDao helpers and named queries, and keeps
 * each category's Path as its parent's path joined to its own name with "::". Insert and Update
 * stamp audit fields from the request's user header and rebuild paths only outside replication
 * mode, and both set the row's index state. Callers can then find flagged rows with
 * LoadAllRequiredIndexCategories or LoadAllRequiredDeletedCategories and mark them done with
 * UpdateIndexField. The two recursive walks, one over ids and one over whole categories, use an
 * explicit stack and run one child query for each category they visit.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CategoryOps
    {
        #region Load Methods

        /// <summary>
        /// The root and public categories are fixed rows read by the ids held in Constants, not
        /// looked up by name or path.
        /// </summary>
        public static Category LoadRoot(Access access)
        {
            return EntityDao<Category>.Read(access, Constants.RootCategoryId);
        }

        public static Category LoadPublic(Access access)
        {
            return EntityDao<Category>.Read(access, Constants.PublicCategoryId);
        }

        /// <summary>
        /// Returns full Category entities for the direct children only; LoadAllIdsByParentId runs
        /// the child lookup but returns just the ids.
        /// </summary>
        public static IList<Category> LoadAllFromParentId(Access access, Guid parentId)
        {
            Parameters p = new Parameters();
            string query = Queries.Category.LoadAllFromParentId;
            p.Add("@ParentId", parentId);
            return EntityDao<Category>.LoadAll(access, query, p);
        }

        public static IList<Guid> LoadAllIdsByParentId(Access access, Guid parentId)
        {
            Parameters p = new Parameters();
            string query = Queries.Category.ChildCategoryIdFromParentIdQuery;
            p.Add("@ParentId", parentId);
            return EntityDao.LoadAll<Guid>(access, query, p);
        }

        /// <summary>
        /// Returns all categories with given parentId and ids of all descendants.
        /// </summary>
        /// <param name="access"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static IList<Guid> LoadAllIdsByParentIdRecursive(Access access, Guid parentId)
        {
            // Depth-first walk with a stack, so the result starts with parentId itself and then
            // lists descendants in pop order. Example: A has children B and C, and B has child D;
            // if the query yields B then C, C is popped before B, giving A, C, B, D.
            IList<Guid> categoriesLoaded = new List<Guid>();
            Stack<Guid> categoryIdsToProcess = new Stack<Guid>();

            categoryIdsToProcess.Push(parentId);
            while (categoryIdsToProcess.Count > 0)
            {
                Guid currentParentId = categoryIdsToProcess.Pop();
                // Each id is recorded when popped, before its children are queried, so a category
                // with no children still appears once.
                categoriesLoaded.Add(currentParentId);

                // One query per visited category, so the number of round trips equals the number
                // of categories in the subtree.
                IList<Guid> childIdList = CategoryOps.LoadAllIdsByParentId(
                    access,
                    currentParentId
                    );

                foreach (Guid childId in childIdList)
                {
                    categoryIdsToProcess.Push(childId);
                }
            }

            return categoriesLoaded;
        }

        public static IList<Category> LoadAllCategoriesByUserId(Access access, Guid userId)
        {
            string query = Queries.Category.LoadAllCategoriesByUserId;
            Parameters p = new Parameters();
            p.Add("@OwnerId", userId);
            return EntityDao<Category>.LoadAll(access, query, p);
        }

        public static IList<Category> LoadSharedCategoriesByUserId(Access access, Guid userId)
        {
            string query = Queries.Category.LoadSharedCategoriesByUserId;
            Parameters p = new Parameters();
            p.Add("@OwnerId", userId);
            return EntityDao<Category>.LoadAll(access, query, p);
        }

        /// <summary>
        /// Returns the category entity that is associated with an entity.
        /// </summary>
        /// <param name="access"></param>
        /// <param name="business"></param>
        /// <returns></returns>
        public static IList<Category> LoadAllByEntity(Access access, PELDEBEX.ServerCluster.Object.Entity business)
        {
            string query = Queries.Category.CategoriesFromBusinessQuery;
            Parameters p = new Parameters();
            p.Add("@EntityType", business.EntityType.ToString());
            p.Add("@companyId", business.Id);
            return EntityDao<Category>.LoadAll(access, query, p);
        }

        public static IList<Category> ListAllCategories(Access access)
        {
            string query = Queries.Category.ListAllCategoriesQuery;
            return EntityDao<Category>.LoadAll(access, query, null);
        }

        /// <summary>
        /// Loads all of the categories that needs an index update, based on the
        /// DBIndexUpdateMethod requested.
        /// </summary>
        /// <param name="access"></param>
        /// <param name="indexUpdate"></param>
        /// <returns></returns>
		public static IList<Category> LoadAllRequiredIndexCategories(Access access,
																		DBIndexUpdateMethod
																		indexUpdate)
		{
            using MeasureExecutionTime measure =
                new MeasureExecutionTime($"*** LoadAllRequiredIndexCategories({indexUpdate}) ***");

			// The index state enum is passed as its name string, so the query compares against the
			// stored text form of DBIndexUpdateMethod.
			string query = Queries.Category.ListAllRequiredIndexCategoriesQuery;
			Parameters p = new Parameters();
			p.Add("@IndexUpdate", indexUpdate.ToString());
			return EntityDao<Category>.LoadAll(access, query, p);
		}

        public static IList<Guid> LoadAllRequiredDeletedCategories(Access access)
        {
            // Only categories flagged IndexDelete are returned, and only their ids.
            string query = Queries.Category.ListAllRequiredDeletedCategoriesQuery;
            Parameters p = new Parameters();
            p.Add("@IndexUpdate", DBIndexUpdateMethod.IndexDelete.ToString());
            // The 100 goes into the same count argument that GetLastModifiedIds in CompanyOps
            // fills from its maxNumber.
            return EntityDao.LoadAll<Guid>(access, 100, query, p);
        }
        #endregion

		#region Modify Methods

		/// <summary>
		/// Inserts into the database.
		/// </summary>
		/// <param name="access"></param>
		/// <param name="category"></param>
		/// <returns></returns>
		public static Guid Insert(Access access, Category category)
		{
			// Set before the replication check, so inserts coming from replication are also queued
			// for indexing.
			category.IndexUpdate = DBIndexUpdateMethod.PendingForInsert;

			if (!access.ReplicationMode)
			{
                // Created and modified fields share one timestamp and one user, both taken from
                // the request context header.
                Guid userId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                category.ModifiedOn = category.CreatedOn = DateTime.UtcNow;
                category.ModifiedBy = category.CreatedBy = userId;

				// Update the path
				category.Path = CategoryOps.UpdatePath(access, category);
			}


			// Path must be set before this call, because UpdatePath needs the parent row and the
			// name already on the entity.
			return EntityDao<Category>.Insert(access, category);
		}

        /// <summary>
        /// Builds the path from the parent's stored Path, so the parent must already be saved with
        /// a correct path. Example: a parent with Path "Root" and a child named "Friends" gives
        /// "Root::Friends".
        /// </summary>
        private static string UpdatePath(Access access, Category category)
        {
            Category parentCategory = EntityDao<Category>.Read(access, category.ParentId);
            return $"{parentCategory.Path}::{category.Name}";
        }
        public static void Update(Access access, Category category)
		{
            // Walks the edited category and then every descendant, because a renamed or moved
            // category changes the Path prefix of its whole subtree.
            Stack<Category> categoryToProcess = new Stack<Category>();
			categoryToProcess.Push(category);

			while (categoryToProcess.Count > 0)
			{
				Category currentCategory = categoryToProcess.Pop();

				if (!access.ReplicationMode)
				{
					Guid userId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
					currentCategory.ModifiedBy = userId;
					currentCategory.ModifiedOn = DateTime.UtcNow;
					// - Update the currentCategory with the path to child
					currentCategory.Path = CategoryOps.UpdatePath(access, currentCategory);
				}

				// Flag this instance for index update
				currentCategory.IndexUpdate = DBIndexUpdateMethod.PendingForUpdate;
				// The parent is written before its children are loaded and processed, so when a
				// child's UpdatePath reads the parent it sees the new Path. Reversing this order
				// would rebuild child paths from the old prefix.
				EntityDao<Category>.Update(access, currentCategory);

				// Cycle through all of the children and store them in the
				// stack since we won't be able to create direct children
				// ReSharper disable once LoopCanBePartlyConvertedToQuery
				foreach (Category childCategory in CategoryOps.LoadAllFromParentId(access, currentCategory.Id))
				{
					// Children are read from the database, so any unsaved changes on child objects
					// held elsewhere are not included.
					categoryToProcess.Push(childCategory);
				}
			}
		}


        /// <summary>
        /// Marks one category as indexed after the index has taken its current state.
        /// </summary>
        public static void UpdateIndexField(Access access, Guid id)
        {
            string query = Queries.Category.UpdateIndexField;
            Parameters p = new Parameters();
            p.Add("@Id", id);
            p.Add("@IndexUpdate", DBIndexUpdateMethod.Indexed.ToString());
            access.ExecuteCommand(query, p);
        }



        /// <summary>
        /// Only the id is bound; the flag value itself is fixed inside the SetReIndexFlag query.
        /// </summary>
        public static void SetReIndexFlag(Access access, Guid id)
        {
            string query = Queries.Category.SetReIndexFlag;
            Parameters p = new Parameters();
            p.Add("@Id", id);
            access.ExecuteCommand(query, p);
        }

        #endregion Modified methods
    }

}
