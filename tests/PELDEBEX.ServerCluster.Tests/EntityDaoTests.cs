/*
 * Exercises the generic data-access layer against the database provided by the TestDatabase base
 * class, whose access and userId members both tests use. One test runs a contact through insert,
 * read, filtered load, update and delete. The other checks placeholder parsing, scalar loads and
 * queries that match no row.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class EntityDaoTests : TestDatabase
    {
        [Fact]
        public void InsertReadLoadUpdateDelete()
        {
            Contact contact = new Contact { FirstName = "Ada", LastName = "Lovelace", OwnerId = userId, IsDisabled = true };
            Guid id = ContactBase.Insert(access, contact);
            ContactBase.Insert(access, new Contact { FirstName = "Alan", LastName = "Turing", OwnerId = userId });

            Contact read = Contact.Read(access, id);
            Assert.Equal("Ada Lovelace", read.ToString());
            Assert.True(read.IsDisabled);

            Parameters p = new Parameters { { "OwnerId", userId } };
            // LoadAll takes only a WHERE fragment and Load takes a full SELECT. The colon form
            // here and the lower-case at-sign form below must both bind the single OwnerId entry.
            Assert.Equal(2, Contact.LoadAll(access, "WHERE OwnerId = :OwnerId", p).Count);
            // IsDisabled = 0 skips the first contact, so the second one is the match.
            Assert.Equal("Alan", Contact.Load(access, "SELECT * FROM Contact WHERE OwnerId = @ownerid AND IsDisabled = 0", p).FirstName);

            read.LastName = "King";
            Contact.Update(access, read);
            Assert.Equal("King", Contact.Read(access, id).LastName);

            Contact.Delete(access, read);
            Assert.Null(Contact.Read(access, id));
            Assert.Single(Contact.LoadAll(access));
        }

        [Fact]
        public void PlaceholdersScalarsAndMissingRows()
        {
            ContactBase.Insert(access, new Contact { FirstName = "00:00", LastName = "Clock", OwnerId = userId });
            Parameters p = new Parameters { { "@Last", "Clock" } };

            // The colon inside the quoted literal must not be read as a placeholder, while :last
            // binds the @Last entry whatever its prefix and case.
            Assert.Equal("00:00", EntityDao.Load<string>(access, "SELECT FirstName FROM Contact WHERE LastName = :last AND FirstName = '00:00'", p));
            Assert.Equal(userId, EntityDao.Load<Guid>(access, "SELECT OwnerId FROM Contact WHERE LastName = @Last", p));
            // When no row matches, the result is the default value, Guid.Empty, not an exception.
            Assert.Equal(Guid.Empty, EntityDao.Load<Guid>(access, "SELECT OwnerId FROM Contact WHERE LastName = 'None'", null));
            Assert.Equal(1, EntityDao.Load<int>(access, "SELECT COUNT(*) FROM Contact", null));
            Assert.False(EntityDao.Load<bool>(access, "SELECT '0'", null));
            Assert.Throws<InvalidOperationException>(() => Access.NewAccess("no such cluster"));
        }
    }
}
