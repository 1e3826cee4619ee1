/*
 * Exercises user, role and entity lookups against rows built by hand. The constructor seeds an
 * admin and a staff role, and AddUser writes a user together with its role relation, license row
 * and default e-mail, so each lookup has the rows it joins. Tests then check reading all users,
 * finding a user by id, system contact or e-mail, deleting users, role membership, entity display
 * names, system-entity detection and the current user's contact list. Disabled users appear in
 * several tests to show which queries skip them and which do not.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using SqlServerStandIn;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class UserTests : TestDatabase
    {
        /// <summary>
        /// A fresh id per test; only the admin role uses a fixed id from Constants.
        /// </summary>
        private readonly Guid staffRoleId = Guid.NewGuid();

        public UserTests()
        {
            // Roles are inserted first because AddUser relates users to these ids and the user
            // queries report the role name through them.
            Role.Insert(access, new Role { Id = Constants.AdminRoleId, RoleName = "Admin" });
            Role.Insert(access, new Role { Id = staffRoleId, RoleName = "Staff" });
        }

        /// <summary>
        /// Builds a reference holding only type and id, the form the EntityOps lookups take. The
        /// type is written as Object.Entity because, inside this namespace, the bare name Entity
        /// binds to the PELDEBEX.ServerCluster.Entity namespace.
        /// </summary>
        private static Object.Entity Ref(EntityType type, Guid id)
        {
            return new Object.Entity { EntityType = type, Id = id };
        }

        // A registered user with its license (role) row, its default e-mail row and its role relation.
        private Guid AddUser(string name, Guid roleId, bool disabled = false)
        {
            User user = new User { UserName = name, Email = name + "@example.com", IsDisabled = disabled, RegisterTime = DateTime.UtcNow };
            Guid id = User.Insert(access, user);
            // The user-to-role link uses the Admin relation type for every role, staff included.
            EntityRelationOps.Insert(access, EntityType.User, id, EntityType.Role, roleId, EntityRelationType.Admin);
            // The product key is "KEY-" plus the name, e.g. "KEY-alan", which FindUser reads back.
            access.ExecuteCommand("INSERT INTO UserLicense (Id, Role, ProductKey) VALUES (@id, @role, @key)",
                new Parameters { { "id", id }, { "role", roleId }, { "key", "KEY-" + name } });
            // IsDefault 1 and IsRemoved 0 mark this as the live default address, and RightId is
            // Guid.Empty; the role and lookup tests find users through this row.
            access.ExecuteCommand("INSERT INTO Email (Id, Email, ParentId, RightId, IsDefault, IsRemoved) VALUES (@id, @email, @userId, @none, 1, 0)",
                new Parameters { { "id", Guid.NewGuid() }, { "email", user.Email }, { "userId", id }, { "none", Guid.Empty } });
            return id;
        }

        [Fact]
        public void ReadAllWithRoles()
        {
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            AddUser("alan", staffRoleId, true);

            // Sorted by name because the test does not rely on ReadAll's order; passing true
            // includes the disabled user alan.
            var all = UserOps.ReadAll(access, true).OrderBy(u => u.UserName).ToList();
            Assert.Equal(new[] { "ada", "alan" }, all.Select(u => u.UserName));
            Assert.Equal(new[] { "Admin", "Staff" }, all.Select(u => u.Role.RoleName));
            Assert.Equal(new[] { "ada@example.com", "Admin" }, new[] { all[0].Email, all[0].RoleName });
            Assert.True(all[1].IsDisabled);

            // With false the disabled user is left out, so only ada remains.
            Assert.Equal(ada, UserOps.ReadAll(access, false).Single().Id);
        }

        [Fact]
        public void FindUser()
        {
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            Guid alan = AddUser("alan", staffRoleId, true);
            Guid contactId = ContactBase.Insert(access, new Contact { FirstName = "Ada", LastName = "Lovelace", OwnerId = ada });
            EntityRelationOps.Insert(access, EntityType.Contact, contactId, EntityType.User, ada, EntityRelationType.Admin);

            Assert.Equal("Admin", UserOps.UserFromUserId(access, ada).Role.RoleName);
            // alan is disabled, so the plain lookup returns null while the overload with true
            // still finds him.
            Assert.Null(UserOps.UserFromUserId(access, alan));
            Assert.Equal("Staff", UserOps.UserFromUserId(access, alan, true).Role.RoleName);

            // Re-registers Constants.DatabaseCluster on this test's data source; the shared cache
            // lets the id-only UserFromUserId overload, which takes no access, read the rows
            // written above.
            Access.SetCluster(Constants.DatabaseCluster, SqlServerFactory.ProviderName, $"Data Source={Cluster};Mode=Memory;Cache=Shared");
            Assert.Equal("ada", UserOps.UserFromUserId(ada).UserName);

            // The contact is tied to ada by an Admin relation from Contact to User; the result
            // carries the contact's last name alongside the user's id and role.
            UserShort bySystemContact = UserOps.UserFromSystemContactId(access, contactId);
            Assert.Equal(ada, bySystemContact.Id);
            Assert.Equal("Lovelace", bySystemContact.LastName);
            Assert.Equal("Admin", bySystemContact.Role.RoleName);

            // The address lookup finds alan even though he is disabled, and returns his license
            // product key.
            UserShort byEmail = UserOps.UserFromEmailAddress(access, "alan@example.com");
            Assert.Equal(alan, byEmail.Id);
            Assert.Equal("KEY-alan", byEmail.ProductKey);
            Assert.Equal("Staff", byEmail.Role.RoleName);
            Assert.Null(UserOps.UserFromEmailAddress(access, "nobody@example.com"));
        }

        [Fact]
        public void DeleteUserAndAdminUserIds()
        {
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            Guid grace = AddUser("grace", Constants.AdminRoleId);
            AddUser("alan", staffRoleId);
            // Both sides are sorted so the comparison ignores the order LoadAllAdminUserIds
            // returns; the staff user alan must not be in it.
            Assert.Equal(new[] { ada, grace }.OrderBy(x => x), UserOps.LoadAllAdminUserIds(access).OrderBy(x => x));

            // Delete takes the loaded user object; afterwards Read returns null and grace drops
            // out of the admin id list.
            UserOps.Delete(access, User.Read(access, grace));
            Assert.Null(User.Read(access, grace));
            Assert.Equal(ada, UserOps.LoadAllAdminUserIds(access).Single());
        }

        [Fact]
        public void RoleUsers()
        {
            // Before any user exists, the admin role row alone is not enough for HasAdmin.
            Assert.False(RoleOps.HasAdmin(access));
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            Guid grace = AddUser("grace", Constants.AdminRoleId);
            AddUser("alan", Constants.AdminRoleId, true);

            Assert.True(RoleOps.HasAdmin(access));
            Assert.True(RoleOps.HasUsers(access, Constants.AdminRoleId));
            Assert.False(RoleOps.HasUsers(access, staffRoleId));
            // alan is a disabled admin: his address is left out of the e-mails, yet
            // UserIdsFromRoleId still counts him, giving 3.
            Assert.Equal(new[] { "ada@example.com", "grace@example.com" }, RoleOps.EmailsFromRoleId(access, Constants.AdminRoleId).OrderBy(x => x));
            Assert.Equal(3, RoleOps.UserIdsFromRoleId(access, Constants.AdminRoleId).Count);
            // Staff has a role row but no users, so both HasUsers and UserIdsFromRoleId report
            // none.
            Assert.Empty(RoleOps.UserIdsFromRoleId(access, staffRoleId));
        }

        [Fact]
        public void EntityNames()
        {
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            Object.Entity[] entities =
            {
                Ref(EntityType.Contact, ContactBase.Insert(access, new Contact { FirstName = "Ada", LastName = "Lovelace" })),
                Ref(EntityType.Company, Company.Insert(access, new Company { Name = "Acme" })),
                Ref(EntityType.Project, Project.Insert(access, new Project { Name = "Engine" })),
                Ref(EntityType.File, Category.Insert(access, new Category { Name = "Notes" })),
                Ref(EntityType.Category, Category.Insert(access, new Category { Name = "Ideas" })),
                Ref(EntityType.User, ada)
            };
            // A contact's name joins first and last name with a space, a user's name is the user
            // name, and the File reference here points at a category row whose name "Notes" is
            // expected back.
            Assert.Equal(new[] { "Ada Lovelace", "Acme", "Engine", "Notes", "Ideas", "ada" }, entities.Select(e => EntityOps.GetEntityName(access, e)));
            // An id with no matching row yields null rather than an exception.
            Assert.Null(EntityOps.GetEntityName(access, Ref(EntityType.User, Guid.NewGuid())));
        }

        [Fact]
        public void SystemEntities()
        {
            Guid ada = AddUser("ada", Constants.AdminRoleId);
            Guid system = ContactBase.Insert(access, new Contact { FirstName = "Ada", OwnerId = ada });
            Guid other = ContactBase.Insert(access, new Contact { FirstName = "Alan", OwnerId = ada });
            Guid company = Company.Insert(access, new Company { Name = "Acme", OwnerId = ada });
            Guid otherCompany = Company.Insert(access, new Company { Name = "Initech", OwnerId = ada });
            EntityRelationOps.Insert(access, EntityType.Contact, system, EntityType.User, ada, EntityRelationType.Admin);
            // A company counts as a system entity only through a Business relation to the system
            // contact; the same relation to an ordinary contact, as for Initech, does not make it
            // one.
            EntityRelationOps.Insert(access, EntityType.Company, company, EntityType.Contact, system, EntityRelationType.Business);
            EntityRelationOps.Insert(access, EntityType.Company, otherCompany, EntityType.Contact, other, EntityRelationType.Business);

            // system is a system contact because of its Admin relation to ada; other has the same
            // owner but no such relation.
            Assert.True(EntityOps.IsSystemEntity(access, Ref(EntityType.Contact, system)));
            Assert.True(EntityOps.IsSystemEntity(access, Ref(EntityType.Company, company)));
            Assert.False(EntityOps.IsSystemEntity(access, Ref(EntityType.Contact, other)));
            Assert.False(EntityOps.IsSystemEntity(access, Ref(EntityType.Company, otherCompany)));
        }

        [Fact]
        public void InUserLists()
        {
            // someone owns every foreign row, so only ownership, sharing or a link can put them in
            // userId's list.
            Guid someone = Guid.NewGuid();
            Guid own = ContactBase.Insert(access, new Contact { FirstName = "Own", OwnerId = userId });
            Guid shared = ContactBase.Insert(access, new Contact { FirstName = "Shared", OwnerId = someone });
            Guid foreign = ContactBase.Insert(access, new Contact { FirstName = "Foreign", OwnerId = someone });
            Guid linked = ContactBase.Insert(access, new Contact { FirstName = "Linked", OwnerId = someone });
            Guid company = Company.Insert(access, new Company { Name = "Own", OwnerId = userId });
            Guid foreignCompany = Company.Insert(access, new Company { Name = "Foreign", OwnerId = someone });
            // Sharing the contact with userId puts it in the list even though someone owns it;
            // unlike the sync-exclusion setup, no CategoryId is set.
            SharedEntity.Insert(access, new SharedEntity { EntityType = EntityType.Contact, EntityId = shared, UserId = userId });
            // The Link from the own contact makes linked count as in the list; foreign has neither
            // a share nor a link.
            EntityRelationOps.Insert(access, EntityType.Contact, own, EntityType.Contact, linked, EntityRelationType.Link);

            Assert.True(EntityOps.InUserContactList(access, userId, Ref(EntityType.Contact, own)));
            Assert.True(EntityOps.InUserContactList(access, userId, Ref(EntityType.Contact, shared)));
            Assert.True(EntityOps.InUserContactList(access, userId, Ref(EntityType.Contact, linked)));
            Assert.False(EntityOps.InUserContactList(access, userId, Ref(EntityType.Contact, foreign)));
            // Companies are checked by owner alone in this test: the one owned by userId is in,
            // and the foreign one is not.
            Assert.True(EntityOps.InUserContactList(access, userId, Ref(EntityType.Company, company)));
            Assert.False(EntityOps.InUserContactList(access, userId, Ref(EntityType.Company, foreignCompany)));
        }
    }
}
