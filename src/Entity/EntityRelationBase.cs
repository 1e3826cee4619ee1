/*
 * Gives EntityRelation the static table operations of EntityDao<EntityRelation>.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class EntityRelationBase : EntityDao<EntityRelation>
    {
    }
}
