/*
 * Reads and writes share records, the rows linking a category, an entity given by type and id, and
 * a user. Every lookup passes EntityType as its ToString name and runs a named query through
 * SharedEntity's inherited Load or LoadAll, with list reads using the 120 timeout constant.
 * SaveOrUpdate first loads by the four-part key and inserts only when nothing comes back, so it
 * never changes an existing row. Removal either runs one command keyed on category, type and
 * entity, or deletes the records one Delete call at a time.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Queries;
using PELDEBEX.ServerCluster;

namespace PELDEBEX.ServerCluster.Entity {
  [Serializable]
  public static class SharedEntityOps {
    /// <summary>
    /// Lookup by the full key of category, entity type, entity id and user; SaveOrUpdate treats a
    /// null result as no matching row.
    /// </summary>
    public static SharedEntity Load(Access access, Guid categoryId, EntityType entityType, Guid entityId, Guid userId) {
      return SharedEntity.Load(access, Queries.SharedEntity.LoadByRealPrimaryKey, new Parameters { {"@CategoryId", categoryId}, {"@EntityType", entityType.ToString()}, {"@EntityId", entityId}, { "@UserId", userId } });
    }
    public static IList<SharedEntity> LoadAllByEntityAndUserId(Access access, EntityType entityType, Guid entityId, Guid userId) {
      // The user id is bound under the schema column name, while the entity parts use literal
      // parameter names.
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllByEntityAndUserId, new Parameters { { "@EntityType", entityType.ToString() }, { "@EntityId", entityId }, { Schema.SharedEntity.UserIdColumn, userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllByCategoryId(Access access, Guid categoryId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadByCategoryId, new Parameters { { "@CategoryId", categoryId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllByCategoryIdAndUserId(Access access, Guid categoryId, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadByCategoryIdAndUserId, new Parameters { { "@CategoryId", categoryId }, { Schema.SharedEntity.UserIdColumn, userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllByUserId(Access access, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadByUserId, new Parameters { { Schema.SharedEntity.UserIdColumn, userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllCategoriesShareToOtherUsers(Access access, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllCategoriesShareToOtherUsers, new Parameters { { "@UserId", userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllContactsShareToOtherUsers(Access access, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllContactsShareToOtherUsers, new Parameters { { "@UserId", userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllCompaniesShareToOtherUsers(Access access, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllCompaniesShareToOtherUsers, new Parameters { { "@UserId", userId } }, Constants.Timeout120);
    }
    public static IList<SharedEntity> LoadAllProjectsShareToOtherUsers(Access access, Guid userId) {
      return SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllProjectsShareToOtherUsers, new Parameters { { "@UserId", userId } }, Constants.Timeout120);
    }
    /// <summary>
    /// When a row with the same key exists nothing is written, so values outside the key, such as
    /// IsRemoved or Timestamp, are not saved by this call.
    /// </summary>
    public static void SaveOrUpdate(Access access, SharedEntity sharedEntity) {
      var loadedShared = Load(access, sharedEntity.CategoryId, sharedEntity.EntityType, sharedEntity.EntityId, sharedEntity.UserId);
      if (loadedShared == null) {
        SharedEntity.Insert(access, sharedEntity);
      }
    }
    public static void RemoveAll(Access access, Guid categoryId, EntityType entityType, Guid entityId) {
      var parameters = new Parameters { 
        { "@CategoryId", categoryId }, 
        { Schema.SharedEntity.EntityTypeColumn, entityType.ToString() }, 
        { Schema.SharedEntity.EntityIdColumn, entityId } };
        // One command deletes every row for this category and entity, whatever its user, using the
        // shorter 30 timeout.
        access.ExecuteCommand(Queries.SharedEntity.RemoveSharedEntity, parameters, Constants.Timeout30);
    }
    /// <summary>
    /// Deletes record by record as given; an empty list does nothing and nothing is reloaded first.
    /// </summary>
    public static void RemoveAll(Access access, IList<SharedEntity> sharedEntities) {
      foreach (var sharedEntity in sharedEntities) {
        SharedEntity.Delete(access, sharedEntity);
      }      
    }
    /// <summary>
    /// Clears the entity's shares across every category and user by loading them by type and id,
    /// then deleting each.
    /// </summary>
    public static void Remove(Access access, EntityType entityType, Guid entityId) {
      var sharedEntities = 
        SharedEntity.LoadAll(access, Queries.SharedEntity.LoadAllByEntity, new Parameters { { Schema.SharedEntity.EntityTypeColumn, entityType.ToString() }, { Schema.SharedEntity.EntityIdColumn, entityId } }, Constants.Timeout120);
      foreach (var e in sharedEntities) {
        SharedEntity.Delete(access, e);
      }
    }
  }
}
