/*
 * Checks company reads, writes and queries against TestDatabase's database, with its access
 * object, the logged-on userId and a second user, otherUserId. NewCompany stores through
 * Company.Insert with the owner and timestamps it is given, while CompanyOps.Insert, as the tests
 * show, stamps the logged-on user as owner instead. The other helpers add e-mail rows by raw SQL
 * tied to a company through PropertyRelation, share a company with a user, and create contacts
 * tied to a company by Business relations. The tests cover single and batch reads, ownership and
 * sharing, write stamps, replication mode, index bookkeeping, and recency and name lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common.Sync;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class CompanyTests : TestDatabase
    {
        private Guid NewCompany(string name, Guid ownerId, DateTime? modifiedOn = null)
        {
            // One timestamp, the current UTC time unless one is given, serves as both CreatedOn
            // and ModifiedOn, so ordering by either gives the same result.
            DateTime on = modifiedOn ?? DateTime.UtcNow;
            return Company.Insert(access, new Company { Name = name, OwnerId = ownerId, CreatedOn = on, ModifiedOn = on });
        }

        private void AddEmail(Guid companyId, string email, bool isDefault)
        {
            Guid id = Guid.NewGuid();
            // Both inserts use the same id and flag: the address lands in Email and Value,
            // isDefault in IsPreferred and IsDefault, and the PropertyRelation puts the company on
            // the left and the address on the right.
            Parameters p = new Parameters { { "Id", id }, { "Email", email }, { "IsDefault", isDefault }, { "Company", companyId } };
            access.ExecuteCommand("INSERT INTO EmailAddress (Id, Email, Value, ValueCategory, IsPreferred, IsDefault, IsRemoved) "
                                  + "VALUES (@Id, @Email, @Email, 'Work', @IsDefault, @IsDefault, 0)", p);
            access.ExecuteCommand("INSERT INTO PropertyRelation (Id, LeftType, LeftId, RightType, RightId, IsRemoved) "
                                  + "VALUES (NEWID(), 'Company', @Company, 'EmailAddress', @Id, 0)", p);
        }

        private void Share(Guid companyId, Guid withUserId)
        {
            // Only the type, id and UserId are set; the share makes the company show up in
            // withUserId's own-plus-shared queries below.
            SharedEntity.Insert(access, new SharedEntity { EntityType = EntityType.Company, EntityId = companyId, UserId = withUserId });
        }

        private Guid NewContact(Guid contactUserId)
        {
            // Each contact is owned by userId; contactUserId goes into its UserId, which
            // GetRelatedUserId reports.
            return ContactBase.Insert(access, new Contact { FirstName = "Ada", OwnerId = userId, UserId = contactUserId });
        }

        private void Relate(Guid companyId, Guid contactId)
        {
            EntityRelationOps.Insert(access, EntityType.Company, companyId, EntityType.Contact, contactId, EntityRelationType.Business);
        }

        [Fact]
        public void CompanyFromCompanyIdAndIds()
        {
            Guid systemId = NewCompany("Engines", otherUserId);
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme", Homepage = "acme.example" });
            Guid id2 = CompanyOps.Insert(access, new Company { Name = "Globex" });
            AddEmail(id, "info@acme.example", true);
            AddEmail(id, "sales@acme.example", false);
            // A Link from a company owned by otherUserId to the new one; CompanyFromCompanyId
            // reports that company as CompanySystemId.
            EntityRelationOps.Insert(access, EntityType.Company, systemId, EntityType.Company, id, EntityRelationType.Link);

            CompanyOwner company = CompanyOps.CompanyFromCompanyId(access, id);
            // Website comes from Homepage, and Email is the address stored with isDefault true.
            // The owner is userId even though the company was never given one.
            Assert.Equal(("Acme", "acme.example", "info@acme.example"), (company.Name, company.Website, company.Email));
            Assert.Equal((userId, systemId), (company.OwnerId, company.CompanySystemId.Value));

            // The batch read returns a row for each id asked for.
            IList<CompanyOwner> companies = CompanyOps.CompanyFromIds(access, new List<Guid> { id, id2 });
            Assert.Equal(new[] { "Acme", "Globex" }, companies.Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public void LoadAllCompaniesByUserIdWithEmailAddresses()
        {
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme" });
            CompanyOps.Insert(access, new Company { Name = "Globex" });
            NewCompany("Initech", otherUserId);
            AddEmail(id, "info@acme.example", true);
            AddEmail(id, "sales@acme.example", false);

            // Only the two companies stamped with userId come back, not the one owned by
            // otherUserId.
            IList<CompanyOwner> companies = CompanyOps.LoadAllCompaniesByUserId(access, userId);
            Assert.Equal(new[] { "Acme", "Globex" }, companies.Select(c => c.Name).OrderBy(n => n));
            CompanyOwner acme = companies.Single(c => c.Id == id);
            Assert.Equal("info@acme.example", acme.Email);
            // Both rows attached through PropertyRelation appear, while Email still holds only the
            // default one.
            Assert.Equal(new[] { "info@acme.example", "sales@acme.example" }, acme.EmailAddresses.Select(e => e.Address).OrderBy(a => a));
            // Reading index 0 without sorting works here because both rows carry the Work category
            // that AddEmail sets.
            Assert.Equal("Work", acme.EmailAddresses[0].Category);
        }

        [Fact]
        public void SystemCompanyOwnerAndRelatedUsers()
        {
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme" });
            Guid user1 = Guid.NewGuid(), user2 = Guid.NewGuid();
            // A contact with UserId user1 and a Business relation to the company;
            // GetSystemCompanyId maps it back to that company.
            Guid systemContact = NewContact(user1);
            Relate(id, systemContact);
            Relate(id, NewContact(user2));

            Assert.Equal(id, CompanyOps.GetSystemCompanyId(access, systemContact));
            // This is userId because CompanyOps.Insert stamped the logged-on user as owner.
            Assert.Equal(userId, CompanyOps.GetOwnerUserId(access, id));
            // The UserId of each related contact, here user1 and user2.
            Assert.Equal(new[] { user1, user2 }.OrderBy(u => u), CompanyOps.GetRelatedUserId(access, id).OrderBy(u => u));

            // A company linked to a system company is related to its owner too.
            EntityRelationOps.Insert(access, EntityType.Company, NewCompany("Engines", otherUserId), EntityType.Company, id, EntityRelationType.Link);
            Assert.Contains(userId, CompanyOps.GetRelatedUserId(access, id));
        }

        [Fact]
        public void InsertUpdateDisableStampTheLoggedOnUser()
        {
            // The OwnerId passed in is replaced: owner, CreatedBy and ModifiedBy all become the
            // logged-on userId.
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme", OwnerId = otherUserId });
            Company company = Company.Read(access, id);
            Assert.Equal((userId, userId, userId), (company.OwnerId, company.CreatedBy, company.ModifiedBy));

            // From here on, writes run as otherUserId, so Update and SetDisable stamp it as
            // ModifiedBy while the owner stays userId.
            ContextHeader.SetHeader(RequestContext.UserId, otherUserId);
            company.Name = "Acme Ltd";
            CompanyOps.Update(access, company);
            CompanyOps.SetDisable(access, id, true);
            // An id with no company row must pass without an exception.
            CompanyOps.SetDisable(access, Guid.NewGuid(), true);
            company = Company.Read(access, id);
            Assert.Equal(("Acme Ltd", true, otherUserId, userId), (company.Name, company.IsDisabled, company.ModifiedBy, company.OwnerId));
        }

        [Fact]
        public void ReplicationModeLeavesTheStampsAlone()
        {
            access.ReplicationMode = true;
            DateTime created = new DateTime(2020, 1, 2, 3, 4, 5);
            // Replication keeps OwnerId, CreatedBy and CreatedOn as passed. ModifiedBy was not
            // passed and stays Guid.Empty even after SetDisable, which still sets the flag.
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme", OwnerId = otherUserId, CreatedBy = otherUserId, CreatedOn = created });
            CompanyOps.SetDisable(access, id, true);
            Company company = Company.Read(access, id);
            Assert.Equal((otherUserId, otherUserId, Guid.Empty, created), (company.OwnerId, company.CreatedBy, company.ModifiedBy, company.CreatedOn));
            Assert.True(company.IsDisabled);
        }

        [Fact]
        public void SearchIndexBookkeeping()
        {
            Guid id = CompanyOps.Insert(access, new Company { Name = "Acme" });
            Guid id2 = CompanyOps.Insert(access, new Company { Name = "Globex" });
            // Fresh inserts are not listed until SetReIndexFlag marks them.
            Assert.Empty(CompanyOps.LoadAllRequiredIndexCompanyIds(access, DBIndexUpdateMethod.Auto));

            CompanyOps.SetReIndexFlag(access, id);
            CompanyOps.SetReIndexFlag(access, id2);
            Assert.Equal(new[] { id, id2 }.OrderBy(i => i), CompanyOps.LoadAllRequiredIndexCompanyIds(access, DBIndexUpdateMethod.Auto).OrderBy(i => i));

            CompanyOps.UpdateIndexField(access, id);
            Assert.Equal(new[] { id2 }, CompanyOps.LoadAllRequiredIndexCompanyIds(access, DBIndexUpdateMethod.Auto));
            Company company = Company.Read(access, id);
            // UpdateIndexField drops the company from the queue, writes Indexed into Revision,
            // clears RequireReIndex and fills IndexUpdateTime.
            Assert.Equal(("Indexed", false), (company.Revision, company.RequireReIndex));
            Assert.NotNull(company.IndexUpdateTime);
        }

        [Fact]
        public void GetLastModifiedIdsNewestFirstCapped()
        {
            // Worked case: own companies at now, now minus two days and now minus three days; one
            // of otherUserId's at now minus one day, shared with userId; and an unshared one at
            // now plus one day.
            DateTime now = DateTime.UtcNow;
            Guid old = NewCompany("Old", userId, now.AddDays(-3));
            Guid newest = NewCompany("Newest", userId, now);
            Guid shared = NewCompany("Shared", otherUserId, now.AddDays(-1));
            Guid middle = NewCompany("Middle", userId, now.AddDays(-2));
            NewCompany("Other", otherUserId, now.AddDays(1));
            Share(shared, userId);

            // Object here resolves to the PELDEBEX.ServerCluster.Object namespace, not
            // System.Object, because the test lives inside PELDEBEX.ServerCluster.
            Object.Entity owner = new Object.Entity { Id = userId, EntityType = EntityType.User };
            // Capped at 3 and newest first over own plus shared companies: newest, shared, middle.
            // The unshared company is left out even though it is the newest of all.
            Assert.Equal(new[] { newest, shared, middle }, CompanyOps.GetLastModifiedIds(access, 3, owner));
            // With room for 10, all four visible companies come back, the oldest included.
            Assert.Equal(4, CompanyOps.GetLastModifiedIds(access, 10, owner).Count);
            Assert.Contains(old, CompanyOps.GetLastModifiedIds(access, 10, owner));
        }

        [Fact]
        public void FindByNameOwnThenShared()
        {
            Guid first = NewCompany("Acme", userId, DateTime.UtcNow.AddDays(-1));
            Guid second = NewCompany("Acme", userId);
            Guid shared = NewCompany("Globex", otherUserId);
            Share(shared, userId);
            NewCompany("Initech", otherUserId);

            // Of two own companies with the same name, the older is returned. A shared company is
            // found by name, while an unshared one gives Guid.Empty.
            Assert.Equal(first, CompanyOps.LoadCompanyByName(access, userId, "Acme"));
            Assert.Equal(shared, CompanyOps.LoadCompanyByName(access, userId, "Globex"));
            Assert.Equal(Guid.Empty, CompanyOps.LoadCompanyByName(access, userId, "Initech"));
            // All matches, oldest first.
            Assert.Equal(new[] { first, second }, CompanyOps.LoadCompanyIdsByName(access, userId, "Acme"));
            // Picks the earliest created id whatever the list order; unknown ids give Guid.Empty.
            Assert.Equal(first, CompanyOps.LoadFirstCreatedCompanyId(access, new List<Guid> { second, first, shared }));
            Assert.Equal(Guid.Empty, CompanyOps.LoadFirstCreatedCompanyId(access, new List<Guid> { Guid.NewGuid() }));
        }

        [Fact]
        public void CompaniesOfAContact()
        {
            Guid own = NewCompany("Acme", userId);
            Guid shared = NewCompany("Globex", otherUserId);
            Guid unshared = NewCompany("Initech", otherUserId);
            Share(shared, userId);
            Guid contactId = NewContact(Guid.Empty);
            Relate(own, contactId);
            Relate(shared, contactId);
            Relate(unshared, contactId);

            // Returns the companies of the contact that userId owns or has been shared; the
            // unshared company is related too but is left out.
            IList<Guid> ids = CompanyOps.LoadAllRelatedCompanyIds(access, userId, contactId);
            Assert.Equal(new[] { own, shared }.OrderBy(i => i), ids.OrderBy(i => i));
            Guid other = NewContact(Guid.Empty);
            Relate(unshared, other);
            // Takes no user, so it returns the name of the company owned by otherUserId even
            // though that company is not shared.
            Assert.Equal("Initech", CompanyOps.ReadCompanyNameFromContactId(access, other));
        }

        [Fact]
        public void CompanyHeadersOfAUser()
        {
            Guid own = CompanyOps.Insert(access, new Company { Name = "Acme" });
            Guid own2 = CompanyOps.Insert(access, new Company { Name = "Globex" });
            Guid shared = NewCompany("Initech", otherUserId);
            Share(shared, userId);
            NewCompany("Umbrella", otherUserId);

            // Own companies plus the shared one, without the unshared one; each header carries a
            // set ModifiedOn.
            IList<InfoFloHeader> headers = CompanyHeaderOps.LoadAll(access, userId);
            Assert.Equal(new[] { own, own2, shared }.OrderBy(i => i), headers.Select(h => h.Id).OrderBy(i => i));
            Assert.All(headers, h => Assert.NotEqual(default(DateTime), h.ModifiedOn));
        }
    }
}
