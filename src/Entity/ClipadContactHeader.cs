/*
 * Holds the stored sync record that pairs a contact Id and a user with a Clipad id and a last sync
 * time. SetContactHeader copies all four values from a ClipadContactHeaderLong.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PELDEBEX.ServerCluster.Object.Utils;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Clipad sync state of one contact (Id) for one user.
    /// </summary>
    public class ClipadContactHeader : ClipadContactHeaderBase
    {
        /// <summary>
        /// Id and UserId both carry [Key], so a row is identified by the pair.
        /// </summary>
        [Key]
        public Guid Id { get; set; }
        [Key]
        public Guid UserId { get; set; }
        public string ClipadId { get; set; }
        public DateTime LastSync { get; set; }

        public void SetContactHeader(ClipadContactHeaderLong header)
        {
            Id = header.Id;
            UserId = header.UserId;
            ClipadId = header.ClipadId;
            LastSync = header.LastSync;
        }
    }
}
