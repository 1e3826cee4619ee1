/*
 * Copies a ClipadProjectHeader's Id, UserId, ClipadId and LastSync into a settable object. The
 * empty constructor leaves all four at their defaults, for callers that fill them one by one.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Object
{
    public class ClipadProjectHeaderLong
    {
        public ClipadProjectHeaderLong()
        {
        }

        public ClipadProjectHeaderLong(ClipadProjectHeader header)
        {
            Id = header.Id;
            UserId = header.UserId;
            ClipadId = header.ClipadId;
            LastSync = header.LastSync;
        }

        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public string ClipadId { get; set; }
        public DateTime LastSync { get; set; }
    }
}
