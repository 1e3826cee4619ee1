/*
 * Static role queries that each run one named query through EntityDao, binding either a given role
 * id or the admin role constant as the only parameter.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Queries;
using PELDEBEX.ServerCluster;

namespace PELDEBEX.ServerCluster.Entity {
  public class RoleOps {
    public static bool HasUsers(Access access, Guid roleId) {
      // Any count above zero reads as true.
      return EntityDao.Load<int>(access, Queries.Role.HasUsersQuery, new Parameters { { Schema.Role.RoleIdColumn, roleId } }) > 0;
    }
    public static IList<string> EmailsFromRoleId(Access access, Guid roleId) {
      // List reads pass the 120 timeout constant, while the single-value loads here pass no
      // timeout.
      return EntityDao.LoadAll<string>(access, Queries.Role.EmailsFromRoleIdQuery, new Parameters { { Schema.Role.RoleIdColumn, roleId } }, Constants.Timeout120);
    }
    public static bool HasAdmin(Access access) {
      // Tests != 0 rather than HasUsers' > 0; the admin role id comes from Constants, not from the
      // caller.
      return EntityDao.Load<int>(access, Queries.Role.HasAdminQuery, new Parameters { { QueryParameter.AdminRoleIdParameter, Constants.AdminRoleId } }) != 0;
    }
    public static IList<Guid> UserIdsFromRoleId(Access access, Guid roleId) {
      return EntityDao.LoadAll<Guid>(access, Queries.Role.UserIdsFromRoleIdQuery, new Parameters { {Schema.Role.RoleIdColumn, roleId } }, Constants.Timeout120);
    }
  }
}
