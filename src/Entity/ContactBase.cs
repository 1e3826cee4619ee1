/*
 * Gives Contact the static EntityDao methods, such as Read, Insert and Update.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactBase : PELDEBEX.ServerCluster.Database.EntityDao<Contact>
    {
    }
}
