/*
 * Answers questions about an Object.Entity reference, which pairs an EntityType with an Id.
 * GetEntityName reads the row for that type and returns its display text. The other two methods
 * run scalar queries with the Constants.Timeout30 timeout and treat any nonzero result as true.
 */
using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class EntityOps
    {
        public static String GetEntityName(Access access, Object.Entity entity)
        {
            // Category and File both read from the Category table. Contact and User use ToString,
            // the others use Name. A missing row, or any EntityType not listed here, yields null.
            switch (entity.EntityType)
            {
                case EntityType.Contact: return EntityDao<Contact>.Read(access, entity.Id)?.ToString();
                case EntityType.Company: return EntityDao<Company>.Read(access, entity.Id)?.Name;
                case EntityType.Project: return EntityDao<Project>.Read(access, entity.Id)?.Name;
                case EntityType.Category:
                case EntityType.File: return EntityDao<Category>.Read(access, entity.Id)?.Name;
                case EntityType.User: return UserOps.UserFromUserId(access, entity.Id, true)?.ToString();
            }
            return null;
        }

        public static bool IsSystemEntity(Access access, Object.Entity entity)
        {
            Parameters parameters = new Parameters();
            String query = Queries.EntityBase.IsSystemEntity;

            parameters.Add("entityId", entity.Id);
            // The entity type is passed to the query as its enum name string.
            parameters.Add("entityType", entity.EntityType.ToString());

            return EntityDao.Load<Int32>(access, query, parameters, Constants.Timeout30) != 0;
        }

        public static bool InUserContactList(Access access, Guid userId, Object.Entity entity)
        {
            // Any type other than Contact, not just Company, is checked with the company-list
            // query.
            String query = entity.EntityType == EntityType.Contact ? Queries.EntityBase.InUserContactList : Queries.EntityBase.InUserCompanyList;

            Parameters parameters = new Parameters();
            parameters.Add("userId", userId);
            parameters.Add("entityId", entity.Id);

            return EntityDao.Load<Int32>(access, query, parameters, Constants.Timeout30) != 0;
        }
    }
}
