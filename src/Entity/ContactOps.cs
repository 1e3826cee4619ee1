/*
 * Runs contact queries and writes through EntityDao and Access, mostly with parameterised SQL from
 * Queries.Contact. Lookups resolve contacts, owners, system contacts and related users by id.
 * LoadAllContactsByUserId joins a user's contacts with their email addresses in memory. Index
 * maintenance reads the contacts that need reindexing and stamps them. Insert and Update fill
 * audit fields from the request context unless the Access is in replication mode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ContactOps
    {
        public static ContactOwner ContactFromContactId(
            Access access,
            Guid contactId)
        {
            Parameters p = new Parameters();
            p.Add("Id", contactId);

            // Only UserId and OwnerId are selected, so the returned ContactOwner gets no ContactId
            // or names from this query.
            var sql = "SELECT UserId, OwnerId FROM Contact WHERE Id = :Id";
            return EntityDao.Load<ContactOwner>(access, sql, p);
        }

        public static IList<ContactOwner> ContactFromIds(
            Access access,
            IList<Guid> ids)
        {
            // The IN ({0}) placeholder is left for LoadAllByIds to fill from ids; the alias maps
            // Id onto ContactOwner.ContactId.
            return EntityDao.LoadAllByIds<ContactOwner>(access, "SELECT OwnerId, UserId, Id ContactId FROM Contact WHERE Id IN ({0})", ids);
        }

        public static IList<ContactOwner> LoadAllContactsByUserId(
            Access access,
            Guid userId)
        {
            // Contacts and email properties are read in two queries with the same UserId parameter
            // and are joined here rather than in SQL.
            string sql = @"SELECT OwnerId, UserId, Id ContactId, FirstName, LastName, IsDisabled, ModifiedOn FROM Contact WHERE UserId = :UserId";

            var param = new Parameters();
            param.Add("UserId", userId);

            var contactList = EntityDao.LoadAll<ContactOwner>(access, sql, param, Constants.Timeout120);

            sql = @"SELECT EntityId, Value, ValueCategory, ValueAdditionalCategory, IsPreferred FROM EmailAddressProperty WHERE UserId = :UserId";
            var emailList = EntityDao.LoadAll<EmailAddressProperty>(access, sql, param, Constants.Timeout120);

            // Groups emails by EntityId: rows for A, A and B give A two addresses and B one.
            IDictionary<Guid, IList<EmailAddress>> emailsDict = new Dictionary<Guid, IList<EmailAddress>>();
            foreach (var email in emailList)
            {
                IList<EmailAddress> emails;
                if (!emailsDict.TryGetValue(email.EntityId, out emails))
                {
                    emails = new List<EmailAddress>();
                    emailsDict[email.EntityId] = emails;
                }

                emails.Add(email.ToEmailAddress());
            }

            // Contacts without any email row are left untouched, and email rows whose EntityId
            // matches no loaded contact are dropped.
            foreach (var c in contactList)
            {
                IList<EmailAddress> emails;
                if (emailsDict.TryGetValue(c.ContactId, out emails))
                    c.EmailAddresses = emails;
            }

            return contactList;
        }

        public static ContactShort ReadSystemContactByUserId(
            Access access,
            Guid userId)
        {
            var query = Queries.Contact.ReadSystemContactByUserIdQuery;

            Parameters param = new Parameters();
            param.Add("UserId", userId);

            return EntityDao.Load<ContactShort>(access, query, param);
        }

        public static Guid GetSystemContactId(
           Access access,
           Guid contactId)
        {
            var query = Queries.Contact.GetSystemContactIdQuery;

            Parameters param = new Parameters();
            param.Add("ContactId", contactId);

            return EntityDao.Load<Guid>(access, query, param);
        }

        public static Guid ReadContactIdFromUserId(
            Access access,
            Guid loginUserId,
            Guid contactUserId)
        {
            var query = Queries.Contact.ReadContactIdFromUserIdQuery;

            Parameters param = new Parameters();
            param.Add("LoginUserId", loginUserId);
            param.Add("ContactUserId", contactUserId);

            return EntityDao.Load<Guid>(access, query, param);
        }

        public static Guid GetOwnerUserId(
            Access access,
            Guid contactId)
        {
            var query = Queries.Contact.GetOwnerUserIdQuery;

            Parameters param = new Parameters();
            param.Add("ContactId", contactId);

            return EntityDao.Load<Guid>(access, query, param);
        }

        public static void SetDisable(
            Access access,
            Guid contactId,
            bool ifDisable)
        {
            // If Read yields null, nothing is saved. Otherwise the flag goes through
            // ContactOps.Update, so ModifiedOn and ModifiedBy are refreshed too.
            Contact c = ContactBase.Read(access, contactId);
            if (c != null)
            {
                c.IsDisabled = ifDisable;
                Update(access, c);
            }
        }

        public static IList<Guid> GetRelatedUserId(
            Access access,
            Guid contactId)
        {
            var query = Queries.Contact.GetRelatedUserIdQuery;

            Parameters param = new Parameters();
            param.Add("ContactId", contactId);

            return EntityDao.LoadAll<Guid>(access, query, param, Constants.Timeout120);
        }

        public static IList<Guid> LoadAllRequiredIndexContactIds(
           Access access,
           DBIndexUpdateMethod indexUpdate)
        {
            // The timing scope wraps the query and ends when the result is returned.
            using (new MeasureExecutionTime($"Searcher: Get {indexUpdate} Index Contact Ids from SQL Database"))
            {
                var query = Queries.Contact.ListAllRequiredIndexContactIdsQuery;

                Parameters param = new Parameters();
                // The DbMode parameter is the enum member name as text.
                param.Add("DbMode", indexUpdate.ToString());

                return EntityDao.LoadAll<Guid>(access, query, param, Constants.Timeout120);
            }
        }

        public static void UpdateIndexField(
            Access access,
            Guid id)
        {
            var query = Queries.Contact.UpdateIndexField;

            Parameters param = new Parameters();
            param.Add("Id", id);
            // nameof gives the text "Full", the same form that indexUpdate.ToString() produces for
            // that member; indexTime is the current UTC time.
            param.Add("DbMode", nameof(DBIndexUpdateMethod.Full));
            param.Add("indexTime", DateTime.UtcNow);

            // Runs the update directly as a command rather than loading the Contact entity.
            access.ExecuteCommand(query, param);
        }

        public static void SetReIndexFlag(
           Access access,
           Guid id)
        {
            var query = Queries.Contact.SetReIndexFlag;

            Parameters param = new Parameters();
            param.Add("Id", id);

            access.ExecuteCommand(query, param);
        }

        public static Guid[] GetLastModifiedIds(
            Access access,
            int maxNumber,
            Object.Entity owner)
        {
            var query = Queries.Contact.LastModifiedContactIdsFromOwner;

            Parameters param = new Parameters();
            param.Add("UserId", owner.Id);
            // maxNumber is handed to EntityDao.LoadAll, and the owner's Id is bound as UserId.
            // From each loaded row only ContactId is kept, in query order.
            return EntityDao.LoadAll<ContactModificationDate>(access, maxNumber, query, param, Constants.Timeout120).Select(cmd => cmd.ContactId).ToArray();
        }

        public static Guid Insert(Access access, Contact contact)
        {
            // Outside replication mode the contact is stamped as new. Both dates get one UtcNow
            // value, and CreatedBy, ModifiedBy and OwnerId all become the logged-on user from the
            // request context header, overwriting what the caller set. In replication mode the
            // incoming values are stored as they are.
            if (!access.ReplicationMode)
            {
                Guid logonId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);

                contact.CreatedOn = contact.ModifiedOn = DateTime.UtcNow;
                contact.CreatedBy = contact.ModifiedBy = contact.OwnerId = logonId;
            }
            // Returns the Guid that ContactBase.Insert gives back.
            return ContactBase.Insert(access, contact);
        }

        public static void Update(Access access, Contact contact)
        {
            // ModifiedBy comes from the request context only outside replication mode, while
            // ModifiedOn is refreshed in every case.
            if (!access.ReplicationMode)
            {
                Guid logonId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                contact.ModifiedBy = logonId;
            }
            contact.ModifiedOn = DateTime.UtcNow;
            ContactBase.Update(access, contact);
        }
    }
}
