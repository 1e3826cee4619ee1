/*
 * Groups the parameter names that queries bind, one nested class per table. Each value is an
 * @-prefixed parameter name despite the Column suffix, and the SharedEntity names keep their
 * capital letters.
 */
namespace PELDEBEX.ServerCluster.Queries
{
    /// <summary>
    /// Parameter names the queries read.
    /// </summary>
    public static class Schema
    {
        public static class Role
        {
            public const string RoleIdColumn = "@roleId";
        }

        public static class User
        {
            public const string SystemContactIdColumn = "@contactId";
        }

        public static class SharedEntity
        {
            public const string UserIdColumn = "@UserId";
            public const string EntityTypeColumn = "@EntityType";
            public const string EntityIdColumn = "@EntityId";
        }
    }
}
