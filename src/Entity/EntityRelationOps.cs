/*
 * Adds and removes relation rows between two entities, matched by their types, ids and relation
 * type. Insert builds an EntityRelation stamped with the current UTC time and stores it through
 * EntityDao<EntityRelation>, which assigns a new Id. Delete loads every matching row and deletes
 * each one by its Id, because EntityRelation has no [Key] marks.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class EntityRelationOps
    {
        public static Guid Insert(Access access, EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type)
        {
            // RightId2 stays null and IsRemoved stays false.
            EntityRelation relation = new EntityRelation
            {
                LeftType = leftType,
                LeftId = leftId,
                RightType = rightType,
                RightId = rightId,
                Type = type,
                CreateTime = DateTime.UtcNow
            };
            return EntityDao<EntityRelation>.Insert(access, relation);
        }

        public static void Delete(Access access, EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type)
        {
            Parameters parameters = new Parameters();
            // Enums are passed as their names, the same text CreateCommand writes for enum values,
            // so the WHERE compares against stored names.
            parameters.Add("LeftType", leftType.ToString());
            parameters.Add("LeftId", leftId);
            parameters.Add("RightType", rightType.ToString());
            parameters.Add("RightId", rightId);
            parameters.Add("Type", type.ToString());

            // The text starts with WHERE, so SelectText turns it into a SELECT on
            // [EntityRelation], and the :name placeholders become @name. Every duplicate of the
            // relation is removed, and finding none does nothing.
            IList<EntityRelation> relations = EntityDao<EntityRelation>.LoadAll(
                access,
                "WHERE LeftType = :LeftType AND LeftId = :LeftId AND RightType = :RightType AND RightId = :RightId AND Type = :Type",
                parameters);
            foreach (EntityRelation relation in relations)
                EntityDao<EntityRelation>.Delete(access, relation);
        }
    }
}
