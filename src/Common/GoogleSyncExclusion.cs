/*
 * Adds no members of its own and keeps the ObjectSyncExclusion flags unchanged.
 */
namespace PELDEBEX.ServerCluster.Common
{
    public class GoogleSyncExclusion : ObjectSyncExclusion
    {
    }
}
