/*
 * Checks each sync-exclusion store against one shared scenario. Every test hands a pair of add and
 * load delegates to a generic helper. The helper writes exclusions, overwrites one of them, writes
 * a row for a different user, and then compares what LoadAll returns for the current user. The
 * contact and project tests first create a shared entity and a link target, so the helper can also
 * expect those ids, with delete-only flags, in the result. All work runs through the per-test
 * database and user that the base class sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class SyncExclusionTests : TestDatabase
    {
        /// <summary>
        /// Adds exclusions for two entities, adds the first again with other flags and one for another user,
        /// then LoadAll gives the two with their flags and the shared/linked ones with ExcludeDelete only.
        /// </summary>
        private void AddUpdateLoad<T>(Action<Access, Guid, IList<T>> add, Func<Access, Guid, IList<T>> loadAll, params Guid[] deleteOnly)
            where T : ObjectSyncExclusion, new()
        {
            Guid a = Guid.NewGuid();
            Guid b = Guid.NewGuid();
            // Entity a starts with only ExcludeAdd and b with ExcludeUpdate and ExcludeDelete, so
            // the later asserts can tell replaced flags from merged ones.
            add(access, userId, new List<T> { new T { EntityId = a, ExcludeAdd = true }, new T { EntityId = b, ExcludeUpdate = true, ExcludeDelete = true } });
            // Re-adding a with only ExcludeUpdate must replace its earlier flags: the helper
            // expects "U", so a merge that kept ExcludeAdd would read "AU" and fail.
            add(access, userId, new List<T> { new T { EntityId = a, ExcludeUpdate = true } });
            // This row belongs to a random other user and a random entity; it must not appear in
            // the current user's LoadAll, which the count check enforces.
            add(access, Guid.NewGuid(), new List<T> { new T { EntityId = Guid.NewGuid(), ExcludeAdd = true } });

            IList<T> loaded = loadAll(access, userId);
            // The count catches both a leaked row from the other user and a second row for a; with
            // no deleteOnly ids it is 2, and with the shared and linked pair it is 4.
            Assert.Equal(2 + deleteOnly.Length, loaded.Count);
            Assert.Equal("U", Flags(loaded, a));
            Assert.Equal("UD", Flags(loaded, b));
            foreach (Guid id in deleteOnly)
                Assert.Equal("D", Flags(loaded, id));
        }

        /// <summary>
        /// Encodes an entity's flags as a string in fixed A, U, D order; for example, ExcludeUpdate
        /// plus ExcludeDelete gives "UD", and no flag gives an empty string.
        /// </summary>
        private static string Flags<T>(IList<T> loaded, Guid id) where T : ObjectSyncExclusion
        {
            // Single throws when the id is missing or present twice, so either fault fails the
            // test here.
            T e = loaded.Single(x => x.EntityId == id);
            return (e.ExcludeAdd ? "A" : "") + (e.ExcludeUpdate ? "U" : "") + (e.ExcludeDelete ? "D" : "");
        }

        /// <summary>
        /// Creates one entity shared with the current user and one that is the target of a Link
        /// relation, and returns their ids in that order for the helper to expect as delete-only
        /// exclusions.
        /// </summary>
        private Guid[] SharedAndLinked(EntityType type, Func<Guid> insertOwned)
        {
            Guid shared = Guid.NewGuid();
            // The shared row is written for userId with a fresh CategoryId, so it belongs to the
            // user whose LoadAll is checked.
            SharedEntity.Insert(access, new SharedEntity { EntityType = type, EntityId = shared, UserId = userId, CategoryId = Guid.NewGuid() });
            Guid linked = insertOwned();
            // The inline insertOwned call creates a second owned entity as the relation's source;
            // only the target, linked, is returned, and the helper's count check fails if the
            // source also came back.
            EntityRelationOps.Insert(access, type, insertOwned(), type, linked, EntityRelationType.Link);
            return new[] { shared, linked };
        }

        [Fact]
        public void ContactExclusionsWithSharedAndLinkedContacts()
        {
            Guid[] extra = SharedAndLinked(EntityType.Contact, () => ContactBase.Insert(access, new Contact { FirstName = "Linked", OwnerId = userId }));
            // The extra ids are passed as deleteOnly, so the helper expects four rows: a, b, the
            // shared contact and the linked contact.
            AddUpdateLoad<ObjectSyncExclusion>(ContactSyncExclusionOps.AddContactSyncExclusions, ContactSyncExclusionOps.LoadAll, extra);
        }

        [Fact]
        public void ContactOutlookExclusions()
        {
            // Tests without shared or linked setup pass no deleteOnly ids, so exactly the two
            // added entities are expected.
            AddUpdateLoad<OutlookSyncExclusion>(ContactSyncOutlookExclusionOps.AddContactSyncExclusions, ContactSyncOutlookExclusionOps.LoadAll);
        }

        [Fact]
        public void CategoryExclusions()
        {
            AddUpdateLoad<ObjectSyncExclusion>(CategorySyncExclusionOps.AddCategorySyncExclusions, CategorySyncExclusionOps.LoadAll);
        }

        [Fact]
        public void CategoryOutlookExclusions()
        {
            AddUpdateLoad<OutlookSyncExclusion>(CategorySyncOutlookExclusionOps.AddCategorySyncExclusions, CategorySyncOutlookExclusionOps.LoadAll);
        }

        [Fact]
        public void ClipadContactExclusions()
        {
            AddUpdateLoad<ObjectSyncExclusion>(ClipadContactSyncExclusionOps.AddClipadContactSyncExclusions, ClipadContactSyncExclusionOps.LoadAll);
        }

        [Fact]
        public void ClipadContactClipadExclusions()
        {
            AddUpdateLoad<ClipadSyncExclusion>(ClipadContactSyncClipadExclusionOps.AddClipadContactSyncExclusions, ClipadContactSyncClipadExclusionOps.LoadAll);
        }

        [Fact]
        public void ClipadProjectExclusions()
        {
            AddUpdateLoad<ObjectSyncExclusion>(ClipadProjectSyncExclusionOps.AddClipadProjectSyncExclusions, ClipadProjectSyncExclusionOps.LoadAll);
        }

        [Fact]
        public void ClipadProjectClipadExclusions()
        {
            AddUpdateLoad<ClipadSyncExclusion>(ClipadProjectSyncClipadExclusionOps.AddClipadProjectSyncExclusions, ClipadProjectSyncClipadExclusionOps.LoadAll);
        }

        [Fact]
        public void ProjectExclusionsWithSharedAndLinkedProjects()
        {
            Guid[] extra = SharedAndLinked(EntityType.Project, () => ProjectBase.Insert(access, new Project { Name = "Linked", OwnerId = userId }));
            // As for contacts, the shared and linked projects raise the expected count to four,
            // each with ExcludeDelete only.
            AddUpdateLoad<ObjectSyncExclusion>(ProjectSyncExclusionOps.AddProjectSyncExclusions, ProjectSyncExclusionOps.LoadAll, extra);
        }

        [Fact]
        public void GoogleContactExclusions()
        {
            AddUpdateLoad<ObjectSyncExclusion>(GoogleContactSyncExclusionOps.AddGoogleContactSyncExclusions, GoogleContactSyncExclusionOps.LoadAll);
        }

        [Fact]
        public void GoogleContactGoogleExclusions()
        {
            AddUpdateLoad<GoogleSyncExclusion>(GoogleContactSyncGoogleExclusionOps.AddGoogleContactSyncExclusions, GoogleContactSyncGoogleExclusionOps.LoadAll);
        }
    }
}
