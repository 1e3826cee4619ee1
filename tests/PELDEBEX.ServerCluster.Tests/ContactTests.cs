/*
 * Checks contact reads, writes and queries against TestDatabase's database, with its access
 * object, the logged-on userId and otherUserId. ContactOps.Insert stamps the logged-on user as
 * owner whatever OwnerId is passed. InsertAs therefore switches the request user in ContextHeader
 * around one insert, to make contacts owned by otherUserId, then switches back to userId. Insert's
 * listUserId goes into the contact's UserId, which the queries treat apart from the owner. The
 * tests cover owner reads, e-mail loading, system contacts, related users, write stamps,
 * replication mode, index bookkeeping and recency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class ContactTests : TestDatabase
    {
        private Guid Insert(string firstName, Guid listUserId)
        {
            return ContactOps.Insert(access, new Contact { FirstName = firstName, LastName = "Test", UserId = listUserId });
        }

        private Guid InsertAs(Guid logonId, string firstName, Guid listUserId)
        {
            ContextHeader.SetHeader(RequestContext.UserId, logonId);
            Guid id = Insert(firstName, listUserId);
            // The earlier value is not saved; userId is simply put back, so later calls run as the
            // default user again.
            ContextHeader.SetHeader(RequestContext.UserId, userId);
            return id;
        }

        [Fact]
        public void OwnerOfOneAndOfSeveral()
        {
            Guid ada = Insert("Ada", userId);
            // Owner and UserId are both otherUserId because the insert ran as that user.
            Guid alan = InsertAs(otherUserId, "Alan", otherUserId);

            ContactOwner one = ContactOps.ContactFromContactId(access, ada);
            Assert.Equal(userId, one.OwnerId);
            Assert.Equal(userId, one.UserId);

            // One row per id asked for, each with ContactId set to its id.
            IList<ContactOwner> several = ContactOps.ContactFromIds(access, new List<Guid> { ada, alan });
            Assert.Equal(2, several.Count);
            Assert.Equal(otherUserId, several.Single(c => c.ContactId == alan).OwnerId);
            Assert.Equal(userId, several.Single(c => c.ContactId == ada).UserId);
        }

        [Fact]
        public void ContactsOfUserWithTheirEmailAddresses()
        {
            Guid ada = Insert("Ada", userId);
            Insert("Alan", userId);
            Guid other = Insert("Grace", otherUserId);
            // Two rows for the first contact, Home preferred and Work not, and one for the contact
            // listed under otherUserId; each row points at its contact by EntityId.
            access.ExecuteCommand(@"INSERT INTO EmailAddressProperty (Id, UserId, EntityId, Value, ValueCategory, IsPreferred) VALUES
                (NEWID(), @u, @ada, 'ada@home.org', 'Home', 1), (NEWID(), @u, @ada, 'ada@work.org', 'Work', 0),
                (NEWID(), @o, @other, 'grace@navy.mil', 'Work', 1)",
                new Database.Parameters { { "u", userId }, { "o", otherUserId }, { "ada", ada }, { "other", other } });

            // Filters on the contact's UserId, not its owner: the third contact is owned by userId
            // but listed under otherUserId, and it is left out.
            IList<ContactOwner> contacts = ContactOps.LoadAllContactsByUserId(access, userId);

            Assert.Equal(new[] { "Ada", "Alan" }, contacts.Select(c => c.FirstName).OrderBy(n => n));
            ContactOwner read = contacts.Single(c => c.ContactId == ada);
            Assert.Equal(new[] { "ada@home.org", "ada@work.org" }, read.EmailAddresses.Select(e => e.Address).OrderBy(a => a));
            Assert.True(read.EmailAddresses.Single(e => e.Category == "Home").IsPreferred);
            // The contact with no rows keeps EmailAddresses null rather than an empty list.
            Assert.Null(contacts.Single(c => c.FirstName == "Alan").EmailAddresses);
        }

        [Fact]
        public void SystemContactOfUserAndBack()
        {
            Guid system = Insert("Self", userId);
            Guid plain = Insert("Plain", userId);
            Guid otherSystem = Insert("Other", userId);
            // An Admin relation from a contact to a user makes that contact the user's system
            // contact; the second one here is tied to otherUserId even though it sits in userId's
            // list.
            EntityRelationOps.Insert(access, EntityType.Contact, system, EntityType.User, userId, EntityRelationType.Admin);
            EntityRelationOps.Insert(access, EntityType.Contact, otherSystem, EntityType.User, otherUserId, EntityRelationType.Admin);

            Assert.Equal(system, ContactOps.ReadSystemContactByUserId(access, userId).Id);
            // Despite its name, this maps a contact back to its user, and gives Guid.Empty for a
            // plain contact.
            Assert.Equal(userId, ContactOps.GetSystemContactId(access, system));
            Assert.Equal(Guid.Empty, ContactOps.GetSystemContactId(access, plain));
            // As the three results show, the contact must sit in the first user's list and be
            // Admin-linked to the second user; otherUserId's list holds no contacts, hence
            // Guid.Empty.
            Assert.Equal(system, ContactOps.ReadContactIdFromUserId(access, userId, userId));
            Assert.Equal(otherSystem, ContactOps.ReadContactIdFromUserId(access, userId, otherUserId));
            Assert.Equal(Guid.Empty, ContactOps.ReadContactIdFromUserId(access, otherUserId, userId));
        }

        [Fact]
        public void OwnerAndRelatedUsers()
        {
            Guid system = Insert("Self", userId);
            Guid mine = Insert("Mine", userId);
            Guid theirs = InsertAs(otherUserId, "Theirs", otherUserId);
            // Both links start at the system contact; mine is owned by userId and theirs by
            // otherUserId.
            EntityRelationOps.Insert(access, EntityType.Contact, system, EntityType.Contact, mine, EntityRelationType.Link);
            EntityRelationOps.Insert(access, EntityType.Contact, system, EntityType.Contact, theirs, EntityRelationType.Link);

            Assert.Equal(otherUserId, ContactOps.GetOwnerUserId(access, theirs));
            // From the linking contact, the result is the owners of it and its linked contacts:
            // userId and otherUserId. From theirs, which sits on the right of a link, only its own
            // owner comes back.
            Assert.Equal(new[] { userId, otherUserId }.OrderBy(g => g), ContactOps.GetRelatedUserId(access, system).OrderBy(g => g));
            Assert.Equal(new[] { otherUserId }, ContactOps.GetRelatedUserId(access, theirs));
        }

        [Fact]
        public void InsertUpdateDisableStampTheLoggedOnUser()
        {
            // The OwnerId passed in is ignored: owner and CreatedBy become the logged-on userId,
            // and CreatedOn falls within the last minute of UTC time.
            Guid id = ContactOps.Insert(access, new Contact { FirstName = "Ada", UserId = userId, OwnerId = otherUserId });
            Contact read = Contact.Read(access, id);
            Assert.Equal(userId, read.OwnerId);
            Assert.Equal(userId, read.CreatedBy);
            Assert.True(read.CreatedOn > DateTime.UtcNow.AddMinutes(-1));

            // Later writes run as otherUserId, so ModifiedBy becomes that user while the owner
            // stays userId; SetDisable on an unknown id must not throw.
            ContextHeader.SetHeader(RequestContext.UserId, otherUserId);
            read.LastName = "Lovelace";
            ContactOps.Update(access, read);
            ContactOps.SetDisable(access, id, true);
            ContactOps.SetDisable(access, Guid.NewGuid(), true);

            read = Contact.Read(access, id);
            Assert.Equal("Lovelace", read.LastName);
            Assert.True(read.IsDisabled);
            Assert.Equal(otherUserId, read.ModifiedBy);
            Assert.Equal(userId, read.OwnerId);
        }

        [Fact]
        public void ReplicationModeLeavesTheStampsAlone()
        {
            access.ReplicationMode = true;
            DateTime created = new DateTime(2020, 1, 2, 3, 4, 5);
            // Replication keeps OwnerId, ModifiedBy and CreatedOn as passed, and SetDisable still
            // sets the flag.
            Guid id = ContactOps.Insert(access, new Contact { FirstName = "Ada", OwnerId = otherUserId, CreatedBy = otherUserId, ModifiedBy = otherUserId, CreatedOn = created });
            ContactOps.SetDisable(access, id, true);

            Contact read = Contact.Read(access, id);
            Assert.Equal(otherUserId, read.OwnerId);
            Assert.Equal(otherUserId, read.ModifiedBy);
            Assert.Equal(created, read.CreatedOn);
            Assert.True(read.IsDisabled);
        }

        [Fact]
        public void SearchIndexBookkeeping()
        {
            Guid ada = Insert("Ada", userId);
            Guid alan = Insert("Alan", userId);
            Insert("Grace", userId);
            // Fresh inserts are not queued until SetReIndexFlag marks them.
            Assert.Empty(ContactOps.LoadAllRequiredIndexContactIds(access, DBIndexUpdateMethod.Auto));

            ContactOps.SetReIndexFlag(access, ada);
            ContactOps.SetReIndexFlag(access, alan);
            Assert.Equal(new[] { ada, alan }.OrderBy(g => g), ContactOps.LoadAllRequiredIndexContactIds(access, DBIndexUpdateMethod.Auto).OrderBy(g => g));

            ContactOps.UpdateIndexField(access, ada);
            // Queried with Full, only the contact that is still flagged is left; the third
            // contact, never flagged, stays out too.
            Assert.Equal(new[] { alan }, ContactOps.LoadAllRequiredIndexContactIds(access, DBIndexUpdateMethod.Full));
            Assert.NotNull(Contact.Read(access, ada).IndexUpdateTime);
        }

        [Fact]
        public void LastModifiedContactsOfUserCapped()
        {
            Guid ada = Insert("Ada", userId);
            Insert("Alan", userId);
            Guid grace = Insert("Grace", userId);
            InsertAs(otherUserId, "Other", otherUserId);
            // Updating the first contact makes it the most recently modified, ahead of the third
            // and then the second.
            ContactOps.Update(access, Contact.Read(access, ada));

            Guid[] ids = ContactOps.GetLastModifiedIds(access, 2, new Object.Entity { Id = userId, EntityType = EntityType.User });
            // Capped at 2 and newest first: the updated first contact, then the last one inserted;
            // otherUserId's contact is never counted.
            Assert.Equal(new[] { ada, grace }, ids);
            // With EntityType left at its default, Contact, the query still yields the three
            // userId contacts.
            Assert.Equal(3, ContactOps.GetLastModifiedIds(access, 10, new Object.Entity { Id = userId }).Length);
        }
    }
}
