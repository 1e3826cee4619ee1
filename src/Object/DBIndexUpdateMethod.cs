/*
 * Values serve both as a row's stored index state and as query modes.
 */
namespace PELDEBEX.ServerCluster.Object
{
    public enum DBIndexUpdateMethod
    {
        Auto,
        Full,
        PendingForInsert,
        PendingForUpdate,
        Indexed,
        Delete,
        IndexDelete
    }
}
