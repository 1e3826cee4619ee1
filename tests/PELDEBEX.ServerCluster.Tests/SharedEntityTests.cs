/*
 * Checks how shares are stored, found and removed. A lazily created root category parents the
 * categories each test makes, and a helper uses SharedEntityOps.SaveOrUpdate to share an entity
 * with otherUserId on behalf of a given user. Shares are looked up by category, by entity and by
 * sharing user. The per-user lists of what a user shares with others also return categories,
 * contacts, companies and projects that were not shared explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class SharedEntityTests : TestDatabase
    {
        /// <summary>
        /// Guid.Empty means the root has not been created yet. xUnit builds a new instance for each
        /// test, so each test gets its own root.
        /// </summary>
        private Guid root;

        private Guid NewCategory(string name, Guid owner)
        {
            // The root goes through EntityDao<Category>.Insert with its own Path, while children
            // go through CategoryOps.Insert with ParentId and owner.
            if (root == Guid.Empty)
                root = EntityDao<Category>.Insert(access, new Category { Name = "Root", Path = "Root" });
            return CategoryOps.Insert(access, new Category { Name = name, ParentId = root, UserId = owner });
        }

        private void Share(EntityType type, Guid entityId, Guid categoryId, Guid sharer)
        {
            // The sharer becomes UserId, and SharedWith is always otherUserId.
            SharedEntityOps.SaveOrUpdate(access, new SharedEntity
            {
                CategoryId = categoryId, EntityType = type, EntityId = entityId, UserId = sharer, SharedWith = otherUserId
            });
        }

        private static Guid[] Ids(IEnumerable<SharedEntity> shares)
        {
            // Sorting makes the comparisons independent of the order in which rows are loaded.
            return shares.Select(s => s.EntityId).OrderBy(id => id).ToArray();
        }

        private static Guid[] Sorted(params Guid[] ids)
        {
            return ids.OrderBy(id => id).ToArray();
        }

        [Fact]
        public void ShareOnceThenLoadOneByEntityAndByUser()
        {
            Guid friends = NewCategory("Friends", userId);
            Guid ada = ContactOps.Insert(access, new Contact { FirstName = "Ada" });
            Guid bob = ContactOps.Insert(access, new Contact { FirstName = "Bob" });
            Share(EntityType.Contact, ada, friends, userId);
            // Sharing ada a second time with the same category and sharer must not add a row, as
            // the Single below checks.
            Share(EntityType.Contact, ada, friends, userId);
            Share(EntityType.Contact, bob, friends, userId);

            SharedEntity one = SharedEntityOps.Load(access, friends, EntityType.Contact, ada, userId);
            Assert.Equal(otherUserId, one.SharedWith);
            Assert.Equal(friends, one.CategoryId);
            Assert.Single(SharedEntityOps.LoadAllByEntityAndUserId(access, EntityType.Contact, ada, userId));
            Assert.Equal(Sorted(ada, bob), Ids(SharedEntityOps.LoadAllByUserId(access, userId)));
            // LoadAllByUserId matches the sharer, not the recipient, so otherUserId has no shares.
            Assert.Empty(SharedEntityOps.LoadAllByUserId(access, otherUserId));
        }

        [Fact]
        public void SharesOfACategoryAndOfACategoryAndUser()
        {
            Guid friends = NewCategory("Friends", userId);
            Guid work = NewCategory("Work", userId);
            Share(EntityType.Category, friends, friends, userId);
            // friends is shared by two different users, and LoadAllByCategoryId returns both
            // shares.
            Share(EntityType.Category, friends, friends, otherUserId);
            Share(EntityType.Category, work, work, userId);

            IList<SharedEntity> shares = SharedEntityOps.LoadAllByCategoryId(access, friends);
            Assert.Equal(Sorted(userId, otherUserId), shares.Select(s => s.UserId).OrderBy(id => id).ToArray());
            Assert.All(shares, s => Assert.Equal(friends, s.EntityId));
            Assert.Equal(new[] { friends }, Ids(SharedEntityOps.LoadAllByCategoryIdAndUserId(access, friends, userId)));
            Assert.Equal(new[] { work }, Ids(SharedEntityOps.LoadAllByCategoryIdAndUserId(access, work, userId)));
        }

        [Fact]
        public void WhatAUserSharesWithOthers()
        {
            Guid contacts = NewCategory("Contacts", userId);
            Guid companies = NewCategory("Companies", userId);
            Guid projects = NewCategory("Projects", userId);
            Guid allProjects = NewCategory("All Projects", userId);
            Guid theirs = NewCategory("Theirs", otherUserId);
            NewCategory("Not shared", otherUserId);
            Share(EntityType.Category, contacts, contacts, userId);
            Share(EntityType.Category, projects, projects, userId);
            Share(EntityType.Category, theirs, theirs, userId);
            // All four categories of userId come back, shared or not. So does theirs, which userId
            // shared though otherUserId owns it, while the other user's unshared category is left
            // out.
            Assert.Equal(Sorted(contacts, companies, projects, allProjects, theirs),
                Ids(SharedEntityOps.LoadAllCategoriesShareToOtherUsers(access, userId)));

            Guid ada = ContactOps.Insert(access, new Contact { FirstName = "Ada" });
            Guid bob = ContactOps.Insert(access, new Contact { FirstName = "Bob" });
            // A Link relation runs from bob to ada; the contact list then holds the contacts
            // category and bob, filed under contacts, but not ada.
            EntityRelationOps.Insert(access, EntityType.Contact, bob, EntityType.Contact, ada, EntityRelationType.Link);
            IList<SharedEntity> shared = SharedEntityOps.LoadAllContactsShareToOtherUsers(access, userId);
            Assert.Equal(Sorted(contacts, bob), Ids(shared));
            Assert.Equal(contacts, shared.Single(s => s.EntityId == bob).CategoryId);

            Guid acme = CompanyOps.Insert(access, new Company { Name = "Acme" });
            Guid initech = CompanyOps.Insert(access, new Company { Name = "Initech" });
            Guid email = Guid.NewGuid();
            Share(EntityType.Company, acme, companies, userId);
            // A PropertyRelation from acme to an email address id is written directly, and that id
            // then appears in the company list.
            access.ExecuteCommand("INSERT INTO PropertyRelation (Id, LeftType, LeftId, RightType, RightId, IsRemoved) VALUES (NEWID(), 'Company', @LeftId, 'EmailAddress', @RightId, 0)",
                new Parameters { { "LeftId", acme }, { "RightId", email } });
            // The company list holds the contacts category, both companies and the related email
            // id; initech was never shared but is filed under companies.
            shared = SharedEntityOps.LoadAllCompaniesShareToOtherUsers(access, userId);
            Assert.Equal(Sorted(contacts, acme, initech, email), Ids(shared));
            Assert.Equal(companies, shared.Single(s => s.EntityId == initech).CategoryId);

            Guid mine = ProjectOps.Insert(access, new Project { Name = "Mine", OwnerId = userId });
            Guid alsoMine = ProjectOps.Insert(access, new Project { Name = "Also mine", OwnerId = userId });
            Guid theirProject = ProjectOps.Insert(access, new Project { Name = "Theirs", OwnerId = otherUserId });
            Share(EntityType.Project, theirProject, allProjects, userId);
            // Owned projects appear even though unshared, next to the projects category and
            // otherUserId's shared project; an unknown user gets an empty list.
            Assert.Equal(Sorted(projects, mine, alsoMine, theirProject), Ids(SharedEntityOps.LoadAllProjectsShareToOtherUsers(access, userId)));
            Assert.Empty(SharedEntityOps.LoadAllProjectsShareToOtherUsers(access, Guid.NewGuid()));
        }

        [Fact]
        public void RemovedSharesAreNoLongerLoaded()
        {
            Guid friends = NewCategory("Friends", userId);
            Guid work = NewCategory("Work", userId);
            Guid ada = ContactOps.Insert(access, new Contact { FirstName = "Ada" });
            Guid bob = ContactOps.Insert(access, new Contact { FirstName = "Bob" });
            Share(EntityType.Contact, ada, friends, userId);
            Share(EntityType.Contact, bob, friends, userId);
            Share(EntityType.Category, friends, friends, userId);

            // ada is shared in friends, not work, so removing by work leaves its share.
            SharedEntityOps.RemoveAll(access, work, EntityType.Contact, ada);
            Assert.Single(SharedEntityOps.LoadAllByEntityAndUserId(access, EntityType.Contact, ada, userId));
            SharedEntityOps.RemoveAll(access, friends, EntityType.Contact, ada);
            Assert.Empty(SharedEntityOps.LoadAllByEntityAndUserId(access, EntityType.Contact, ada, userId));
            Assert.Equal(Sorted(bob, friends), Ids(SharedEntityOps.LoadAllByUserId(access, userId)));

            // LoadAllByCategoryId returns only the category's own share, not bob's contact share
            // filed under it, so bob is still listed afterwards.
            SharedEntityOps.RemoveAll(access, SharedEntityOps.LoadAllByCategoryId(access, friends));
            Assert.Equal(new[] { bob }, Ids(SharedEntityOps.LoadAllByUserId(access, userId)));
            // This overload removes shares by entity without naming a category.
            SharedEntityOps.Remove(access, EntityType.Contact, bob);
            Assert.Empty(SharedEntityOps.LoadAllByUserId(access, userId));
        }
    }
}
