/*
 * The three [Key] marks make EntityDao<T> match rows on Id, UserId and EmailAddress together, so
 * one contact can have a separate record for each EmailAddress of a user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Google sync state of one contact (Id) for one user and Google account (EmailAddress).
    /// </summary>
    public class GoogleContactHeader : GoogleContactHeaderBase
    {
        [Key]
        public Guid Id { get; set; }
        [Key]
        public Guid UserId { get; set; }
        [Key]
        public string EmailAddress { get; set; }
        public string GoogleId { get; set; }
        public DateTime LastSync { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Copies the six shared fields from GoogleContactHeaderLong. Its EmailAddresses list has
        /// no counterpart here and is dropped.
        /// </summary>
        public void SetContactHeader(GoogleContactHeaderLong header)
        {
            Id = header.Id;
            UserId = header.UserId;
            EmailAddress = header.EmailAddress;
            GoogleId = header.GoogleId;
            LastSync = header.LastSync;
            IsDeleted = header.IsDeleted;
        }
    }
}
