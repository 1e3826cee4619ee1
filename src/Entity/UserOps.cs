/*
 * Static user lookups that return UserShort summaries with their Role attached after the user row
 * is loaded. Single lookups load one row and, when it is found, read its role by id. ReadAll
 * instead loads all roles once into a dictionary and assigns them in a loop. Admin user ids come
 * from the role membership query run with the admin role constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Queries;
using PELDEBEX.ServerCluster;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Entity {
  public static class UserOps {
    public static IList<UserShort> ReadAll(Access access, Boolean includeDisabled) {
      var statement = includeDisabled ? Queries.User.LoadAllUserShortIncludeDisabledQuery : Queries.User.LoadAllUserShortExcludeDisabledQuery;
      // The current request's user id comes from the context header rather than from a parameter.
      var users = EntityDao.LoadAll<UserShort>(access, statement, new Parameters { { "@userId", ContextHeader.GetHeader<Guid>(RequestContext.UserId) } }, Constants.Timeout120);
      // Roles are loaded once for all users and keyed by Id; a user whose RoleId has no matching
      // role makes the indexer throw KeyNotFoundException.
      var roles = Role.LoadAll(access, Constants.Timeout120).ToDictionary(x => x.Id);
      foreach (var user in users) {
        user.Role = roles[user.RoleId];
      }
      return users;
    }

    public static UserShort UserFromUserId(Access access, Guid userId, Boolean readDisabled = false) {
      // readDisabled picks the query that also returns disabled users.
      var statement = readDisabled ? Queries.User.UserShortFromUserIdIncludeDisabledQuery : Queries.User.UserShortFromUserIdQuery;
      var result = EntityDao.Load<UserShort>(access, statement, new Parameters() { { "@UserId", userId } });
      // When Load returns null the role read is skipped and null is returned.
      if (result != null) result.Role = Role.Read(access, result.RoleId);
      return result;
    }

    public static UserShort UserFromUserId(Guid userId) {
      // Opens and disposes its own access on the cluster database, and uses the default, so
      // disabled users are never read through this overload.
      using (var access = Access.NewAccess(Constants.DatabaseCluster)) return UserFromUserId(access, userId);
    }

    public static UserShort UserFromSystemContactId(Access access, Guid systemContactId) {
      var result = EntityDao.Load<UserShort>(access, Queries.User.UserShortFromContactIdQuery, new Parameters { { Schema.User.SystemContactIdColumn, systemContactId } });
      if (result != null)
        result.Role = Role.Read(access, result.RoleId);
      return result;
    }

    public static UserShort UserFromEmailAddress(Access access, String emailAddress) {
      var result = EntityDao.Load<UserShort>(access, Queries.User.UserFromEmailAddressQuery, new Parameters { { QueryParameter.EmailAddressParameter, emailAddress } });
      if (result != null)
        result.Role = Role.Read(access, result.RoleId);
      return result;
    }

    public static void Delete(Access access, User user) {
      User.Delete(access, user);
    }

    public static IList<Guid> LoadAllAdminUserIds(Access access) {
      // Same query as RoleOps.UserIdsFromRoleId, with the role id fixed to the admin constant.
      return EntityDao.LoadAll<Guid>(access, Queries.Role.UserIdsFromRoleIdQuery, new Parameters { {Schema.Role.RoleIdColumn, Constants.AdminRoleId} }, Constants.Timeout120);
    }
  }
}
