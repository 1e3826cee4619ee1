/*
 * Category record with its tree path, parent, owner, audit fields and index state. When EntityDao
 * fills it, a NULL column leaves the property at its default. Only IndexUpdateTime can therefore
 * read as null; CreatedOn and ModifiedOn read as DateTime.MinValue instead.
 */
using System;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class Category : CategoryBase
    {
        /// <summary>
        /// Fixed names of the contact and company system categories.
        /// </summary>
        public const string ContactSystemCategoryName = "Contacts";
        public const string CompanySystemCategoryName = "Companies";

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public Guid ParentId { get; set; }
        public Guid UserId { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public DBIndexUpdateMethod IndexUpdate { get; set; }
        public bool RequireReIndex { get; set; }
        public bool RequireCheckReIndex { get; set; }
        public string Revision { get; set; }
        public DateTime? IndexUpdateTime { get; set; }
    }
}
