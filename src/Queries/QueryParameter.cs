/*
 * SQL parameter names, @ included, that queries bind by name.
 */
namespace PELDEBEX.ServerCluster.Queries
{
    public static class QueryParameter
    {
        public const string EmailAddressParameter = "@email";
        public const string AdminRoleIdParameter = "@adminRoleId";
    }
}
