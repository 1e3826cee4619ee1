/*
 * Kinds of link that EntityRelationOps stores between two entities.
 */
namespace PELDEBEX.ServerCluster.Object
{
    public enum EntityRelationType
    {
        Member,
        Membership,
        Business,
        Link,
        Admin
    }
}
