/*
 * Shared constants: the cluster name, command timeouts in seconds (Access and EntityDao pass
 * Timeout30 as CommandTimeout by default), and fixed category and role ids.
 */
using System;

namespace PELDEBEX.ServerCluster
{
    public static class Constants
    {
        public const string DatabaseCluster = "PELDEBEX";

        public const int Timeout30 = 30;
        public const int Timeout120 = 120;

        public static readonly Guid RootCategoryId = new Guid("3da5a1b7-2e4b-4f6b-9b89-317e8187d533");
        public static readonly Guid PublicCategoryId = new Guid("aa11afd0-d5d0-407b-8036-6230721fbda1");
        public static readonly Guid AdminRoleId = new Guid("6a49d772-6718-4d97-b9ff-f38593e035df");

        /// <summary>
        /// Lies above DateTime.MinValue, which a non-nullable DateTime keeps when EntityDao reads a
        /// NULL column.
        /// </summary>
        public static readonly DateTime SqlMinimumDateTime = new DateTime(1753, 1, 1);
    }
}
