/*
 * The two [Key] marks make EntityDao<T> match rows on Id and UserId together. SetProjectHeader
 * copies from ClipadProjectHeaderLong, setting both Id and ProjectId to that header's Id, and
 * leaves IsRemoved as it was.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Clipad sync state of one project (Id, also ProjectId) for one user.
    /// </summary>
    public class ClipadProjectHeader : ClipadProjectHeaderBase
    {
        [Key]
        public Guid Id { get; set; }
        public Guid ProjectId { get; set; }
        [Key]
        public Guid UserId { get; set; }
        public string ClipadId { get; set; }
        public DateTime LastSync { get; set; }
        public bool IsRemoved { get; set; }

        public void SetProjectHeader(ClipadProjectHeaderLong header)
        {
            Id = header.Id;
            ProjectId = header.Id;
            UserId = header.UserId;
            ClipadId = header.ClipadId;
            LastSync = header.LastSync;
        }
    }
}
