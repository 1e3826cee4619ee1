/*
 * Checks category storage, tree queries and search-index bookkeeping against the database that
 * TestDatabase provides, through its access object and logged-on userId. The constructor stores a
 * root category under Constants.RootCategoryId with Path Root, so each test starts from it. Add
 * then inserts a child through CategoryOps with ParentId set, and also records a Membership
 * relation from parent to child. Names sorts the results, so assertions hold whatever order the
 * rows come back in.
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
    public class CategoryTests : TestDatabase
    {
        private readonly Guid root = Constants.RootCategoryId;

        public CategoryTests()
        {
            // Written through EntityDao with its Path given outright, because every child path is
            // built on top of it (Root::A::...).
            EntityDao<Category>.Insert(access, new Category { Id = root, Name = "Root", Path = "Root" });
        }

        /// <summary>
        /// ownerId falls back to userId. The Membership relation is added only after
        /// CategoryOps.Insert has returned the new id, because the relation needs that id.
        /// </summary>
        private Guid Add(Guid parentId, string name, Guid? ownerId = null)
        {
            Guid id = CategoryOps.Insert(access, new Category { Name = name, ParentId = parentId, UserId = ownerId ?? userId });
            EntityRelationOps.Insert(access, EntityType.Category, parentId, EntityType.Category, id, EntityRelationType.Membership);
            return id;
        }

        private static string[] Names(IEnumerable<Category> categories)
        {
            return categories.Select(c => c.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void RootAndPublic()
        {
            EntityDao<Category>.Insert(access, new Category { Id = Constants.PublicCategoryId, Name = "Public", Path = "Root::Public" });

            Assert.Equal("Root", CategoryOps.LoadRoot(access).Name);
            Assert.Equal("Root::Public", CategoryOps.LoadPublic(access).Path);
        }

        [Fact]
        public void ChildrenChildIdsAndDescendants()
        {
            Guid a = Add(root, "A");
            Guid b = Add(root, "B");
            Guid a1 = Add(a, "A1");
            Guid x = Add(a1, "X");

            // Only direct children come back: A and B, while A1 and X sit deeper under A.
            Assert.Equal(new[] { "A", "B" }, Names(CategoryOps.LoadAllFromParentId(access, root)));
            Assert.Equal(new[] { a, b }.OrderBy(i => i), CategoryOps.LoadAllIdsByParentId(access, root).OrderBy(i => i));
            // The recursive walk includes the starting id itself and every level below it: root,
            // A, B, A1 and X.
            Assert.Equal(new[] { root, a, b, a1, x }.OrderBy(i => i),
                CategoryOps.LoadAllIdsByParentIdRecursive(access, root).OrderBy(i => i));
        }

        [Fact]
        public void OwnSharedAllAndOfEntity()
        {
            Guid other = Guid.NewGuid();
            Guid a = Add(root, "A");
            Guid b = Add(root, "B");
            // C and D belong to other. Each gets a share row with UserId = userId and SharedWith =
            // other, and that row is what puts them in userId's shared list below.
            foreach (Guid shared in new[] { Add(root, "C", other), Add(root, "D", other) })
                SharedEntityOps.SaveOrUpdate(access, new SharedEntity
                {
                    CategoryId = shared, EntityType = EntityType.Category, EntityId = shared, UserId = userId, SharedWith = other
                });
            Guid companyId = Guid.NewGuid();
            EntityRelationOps.Insert(access, EntityType.Company, companyId, EntityType.Category, a, EntityRelationType.Business);
            EntityRelationOps.Insert(access, EntityType.Company, companyId, EntityType.Category, b, EntityRelationType.Business);
            // Gone is owned by userId and related to the company like A and B, but it is flagged
            // IsRemoved, so the own, all and by-entity lists below are expected to leave it out.
            Category gone = Category.Read(access, Add(root, "Gone"));
            gone.IsRemoved = true;
            Category.Update(access, gone);
            EntityRelationOps.Insert(access, EntityType.Company, companyId, EntityType.Category, gone.Id, EntityRelationType.Business);

            // Own means created with UserId = userId: C and D belong to other, and Root was stored
            // without a UserId.
            Assert.Equal(new[] { "A", "B" }, Names(CategoryOps.LoadAllCategoriesByUserId(access, userId)));
            Assert.Equal(new[] { "C", "D" }, Names(CategoryOps.LoadSharedCategoriesByUserId(access, userId)));
            Assert.Equal(new[] { "A", "B", "C", "D", "Root" }, Names(CategoryOps.ListAllCategories(access)));
            // Written in full because, inside PELDEBEX.ServerCluster, a bare Entity names the
            // Entity namespace rather than this class.
            PELDEBEX.ServerCluster.Object.Entity company = new PELDEBEX.ServerCluster.Object.Entity { Id = companyId, EntityType = EntityType.Company };
            Assert.Equal(new[] { "A", "B" }, Names(CategoryOps.LoadAllByEntity(access, company)));
        }

        [Fact]
        public void InsertAndUpdateKeepPathDownTheSubtree()
        {
            Guid a = Add(root, "A");
            Guid x = Add(Add(a, "A1"), "X");
            Category inserted = Category.Read(access, x);
            // Insert builds Path by joining the parent chain with ::, stamps CreatedBy with the
            // logged-on userId and marks the row PendingForInsert.
            Assert.Equal("Root::A::A1::X", inserted.Path);
            Assert.Equal(userId, inserted.CreatedBy);
            Assert.Equal(DBIndexUpdateMethod.PendingForInsert, inserted.IndexUpdate);

            Category category = Category.Read(access, a);
            category.Name = "Z";
            // Renaming A to Z rewrites its own path and every descendant's: X goes from
            // Root::A::A1::X to Root::Z::A1::X, and is also stamped ModifiedBy and set
            // PendingForUpdate.
            CategoryOps.Update(access, category);

            Assert.Equal("Root::Z", Category.Read(access, a).Path);
            Category updated = Category.Read(access, x);
            Assert.Equal("Root::Z::A1::X", updated.Path);
            Assert.Equal(userId, updated.ModifiedBy);
            Assert.Equal(DBIndexUpdateMethod.PendingForUpdate, updated.IndexUpdate);
        }

        [Fact]
        public void ReplicationModeLeavesStampsAndPathAlone()
        {
            // With replication on, Insert keeps the Path it is given and leaves CreatedBy at
            // Guid.Empty, yet it still marks the row PendingForInsert.
            access.ReplicationMode = true;
            Guid id = CategoryOps.Insert(access, new Category { Name = "A", ParentId = root, Path = "Elsewhere::A" });

            Category read = Category.Read(access, id);
            Assert.Equal("Elsewhere::A", read.Path);
            Assert.Equal(Guid.Empty, read.CreatedBy);
            Assert.Equal(DBIndexUpdateMethod.PendingForInsert, read.IndexUpdate);
        }

        [Fact]
        public void SearchIndexBookkeeping()
        {
            Guid a = Add(root, "A");
            Guid b = Add(root, "B");
            // SetReIndexFlag queues a category for the Auto listing. UpdateIndexField takes it off
            // again, setting IndexUpdate to Indexed and filling IndexUpdateTime.
            CategoryOps.SetReIndexFlag(access, a);
            CategoryOps.SetReIndexFlag(access, b);
            Assert.Equal(new[] { "A", "B" }, Names(CategoryOps.LoadAllRequiredIndexCategories(access, DBIndexUpdateMethod.Auto)));

            CategoryOps.UpdateIndexField(access, a);
            Assert.Equal(new[] { "B" }, Names(CategoryOps.LoadAllRequiredIndexCategories(access, DBIndexUpdateMethod.Auto)));
            Category indexed = Category.Read(access, a);
            Assert.Equal(DBIndexUpdateMethod.Indexed, indexed.IndexUpdate);
            Assert.NotNull(indexed.IndexUpdateTime);

            Guid gone = Guid.NewGuid();
            // CategoryIndex rows stand for what the index holds: a, b, and an id with no category
            // behind it.
            foreach (Guid id in new[] { a, b, gone })
                access.ExecuteCommand("INSERT INTO CategoryIndex (Id) VALUES (@Id)", new Parameters { { "Id", id } });
            Category removed = Category.Read(access, b);
            removed.IsRemoved = true;
            Category.Update(access, removed);
            // The expected deletions are b, now removed, and the orphan id; a is still live, so it
            // stays indexed.
            Assert.Equal(new[] { b, gone }.OrderBy(i => i), CategoryOps.LoadAllRequiredDeletedCategories(access).OrderBy(i => i));
        }
    }
}
