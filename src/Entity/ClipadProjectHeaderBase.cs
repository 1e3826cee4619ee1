/*
 * Empty EntityDao subclass typed to ClipadProjectHeader; it adds no members.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectHeaderBase : EntityDao<ClipadProjectHeader>
    {
    }
}
