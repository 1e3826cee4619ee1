/*
 * Kinds of entity that relations, shares and references name.
 */
namespace PELDEBEX.ServerCluster.Object
{
    public enum EntityType
    {
        Contact,
        Company,
        Project,
        Category,
        User,
        Role,
        File
    }
}
