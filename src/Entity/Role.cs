/*
 * Role record with an identifier and name, persisted through RoleBase.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public class Role : RoleBase
    {
        public Guid Id { get; set; }
        public string RoleName { get; set; }
    }
}
