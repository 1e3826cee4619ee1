/*
 * Covers project storage and the tables around it: loading a project with its type or by ticket
 * id, per-user project lists with sharing, caps and completion, audit stamps, search-index flags,
 * participants, property use, and automatic items linked to categories. Two private helpers insert
 * an owned project and build participant rows, so each test sets up its own rows before asserting.
 * Some rows are written with raw SQL through access.ExecuteCommand.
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
    public class ProjectTests : TestDatabase
    {
        private Guid NewProject(string name, Guid ownerId, int percentComplete = 0, Guid? typeId = null, string ticketId = null)
        {
            // Every project created here gets AllowEditAll and a current UTC Timestamp, and its Id
            // comes back from ProjectOps.Insert.
            return ProjectOps.Insert(access, new Project { Name = name, OwnerId = ownerId, PercentComplete = percentComplete, TypeId = typeId, TicketId = ticketId, AllowEditAll = true, Timestamp = DateTime.UtcNow });
        }

        private static ProjectParticipant Participant(Guid projectId, EntityType type, Guid id)
        {
            return new ProjectParticipant { ProjectId = projectId, ParticipantType = type, ParticipantId = id };
        }

        [Fact]
        public void ProjectFromProjectIdAndTicketId()
        {
            Guid typeId = Guid.NewGuid();
            // The ProjectType row is inserted directly so that ProjectFromProjectId can return its
            // Name as TypeName along with its IconIndex.
            access.ExecuteCommand("INSERT INTO ProjectType (Id, Name, IconIndex) VALUES (@Id, 'Sales', 3)", new Parameters { { "Id", typeId } });
            Guid id = NewProject("Alpha", userId, typeId: typeId);
            NewProject("Beta", userId, ticketId: "T-42");

            ProjectShort alpha = ProjectOps.ProjectFromProjectId(access, id);
            Assert.Equal("Alpha", alpha.Name);
            Assert.Equal("Sales", alpha.TypeName);
            Assert.Equal(3, alpha.IconIndex);
            Assert.Equal(userId, alpha.OwnerId);
            Assert.Equal("Beta", ProjectOps.ProjectFromTicketId(access, "T-42").Name);
            // An unknown ticket id yields null, not an exception.
            Assert.Null(ProjectOps.ProjectFromTicketId(access, "T-43"));
        }

        [Fact]
        public void LoadAllProjectsByUserIdOwnAndSharedCappedAndNotCompleted()
        {
            // Own, Done at 100 percent, and Removed belong to userId, while Shared and Foreign
            // belong to otherUserId. Only Shared is shared with userId, and Removed is then
            // flagged IsRemoved.
            NewProject("Own", userId);
            NewProject("Done", userId, 100);
            Guid shared = NewProject("Shared", otherUserId);
            NewProject("Foreign", otherUserId);
            Guid removed = NewProject("Removed", userId);
            Project project = Project.Read(access, removed);
            project.IsRemoved = true;
            ProjectOps.Update(access, project);
            SharedEntity.Insert(access, new SharedEntity { EntityType = EntityType.Project, EntityId = shared, UserId = userId });

            // Own, Done and Shared are expected back; unshared foreign projects and removed
            // projects are excluded.
            Assert.Equal(new[] { "Done", "Own", "Shared" }, ProjectOps.LoadAllProjectsByUserId(access, userId).Select(p => p.Name).OrderBy(n => n));
            // The optional third argument caps the count, here cutting three matches down to two.
            Assert.Equal(2, ProjectOps.LoadAllProjectsByUserId(access, userId, 2).Count);
            // false drops Done, whose PercentComplete is 100, while true returns all three rather
            // than only the completed one.
            Assert.Equal(new[] { "Own", "Shared" }, ProjectOps.LoadAllProjectsByUserIdByCompleted(access, userId, false).Select(p => p.Name).OrderBy(n => n));
            Assert.Equal(3, ProjectOps.LoadAllProjectsByUserIdByCompleted(access, userId, true).Count);
        }

        [Fact]
        public void InsertUpdateDisableStampedWithLoggedOnUser()
        {
            // The owner is otherUserId, yet both stamps are expected to be userId.
            Guid id = NewProject("Alpha", otherUserId);
            Project project = Project.Read(access, id);
            Assert.Equal(userId, project.CreatedBy);
            Assert.Equal(userId, project.ModifiedBy);

            project.Name = "Alpha 2";
            // Update overwrites the ModifiedBy set by the caller with userId, as the last
            // assertion shows.
            project.ModifiedBy = otherUserId;
            ProjectOps.Update(access, project);
            ProjectOps.SetDisable(access, id, true);
            // SetDisable on an id with no project must not throw.
            ProjectOps.SetDisable(access, Guid.NewGuid(), true);
            project = Project.Read(access, id);
            Assert.Equal("Alpha 2", project.Name);
            Assert.True(project.IsDisabled);
            Assert.Equal(userId, project.ModifiedBy);
        }

        [Fact]
        public void ReplicationModeLeavesStampsAlone()
        {
            // With ReplicationMode on, Insert keeps the CreatedBy and ModifiedBy supplied by the
            // caller.
            access.ReplicationMode = true;
            Guid id = ProjectOps.Insert(access, new Project { Name = "Copy", CreatedBy = otherUserId, ModifiedBy = otherUserId });
            Assert.Equal(otherUserId, Project.Read(access, id).CreatedBy);
            Assert.Equal(otherUserId, Project.Read(access, id).ModifiedBy);
        }

        [Fact]
        public void SearchIndexBookkeeping()
        {
            Guid first = NewProject("First", userId);
            Guid second = NewProject("Second", userId);
            Guid removed = NewProject("Removed", userId);
            // Only flagged projects are due for indexing under DBIndexUpdateMethod.Auto; Removed
            // is never flagged, so it is absent.
            ProjectOps.SetReIndexFlag(access, first);
            ProjectOps.SetReIndexFlag(access, second);
            Assert.Equal(new[] { first, second }.OrderBy(i => i), ProjectOps.LoadAllRequiredIndexProjectIds(access, DBIndexUpdateMethod.Auto).OrderBy(i => i));

            // Marking a project ready drops it from the due list and records IndexUpdateTime.
            ProjectOps.UpdateIndexFieldToReady(access, first);
            Assert.Equal(new[] { second }, ProjectOps.LoadAllRequiredIndexProjectIds(access, DBIndexUpdateMethod.Auto));
            Assert.NotNull(Project.Read(access, first).IndexUpdateTime);

            // ProjectIndex rows are written straight into the table, twice for Removed. Only
            // projects that have an index row and are flagged IsRemoved come back, and the
            // duplicate row still yields Removed once.
            foreach (Guid id in new[] { second, removed, removed })
                access.ExecuteCommand("INSERT INTO ProjectIndex (Id, ProjectId, Revision) VALUES (@Id, @Id, '1')", new Parameters { { "Id", id } });
            Project project = Project.Read(access, removed);
            project.IsRemoved = true;
            ProjectOps.Update(access, project);
            ProjectOps.UpdateIndexFieldToReady(access, second);
            Assert.Equal(new[] { removed }, ProjectOps.LoadAllRequiredDeletedProjects(access));
        }

        [Fact]
        public void AddRemoveAndReadParticipants()
        {
            Guid own = NewProject("Own", userId);
            Guid shared = NewProject("Shared", otherUserId);
            SharedEntity.Insert(access, new SharedEntity { EntityType = EntityType.Project, EntityId = shared, UserId = userId });
            Guid contact = Guid.NewGuid(), company = Guid.NewGuid(), contact2 = Guid.NewGuid();
            // Both the list and single overloads of InsertParticipant are used, leaving own with
            // three participants and shared with one.
            ProjectParticipantOps.InsertParticipant(access, new List<ProjectParticipant> { Participant(own, EntityType.Contact, contact), Participant(own, EntityType.Company, company) });
            ProjectParticipantOps.InsertParticipant(access, Participant(own, EntityType.Contact, contact2));
            ProjectParticipantOps.InsertParticipant(access, Participant(shared, EntityType.Contact, contact));

            List<ProjectParticipant> read = ProjectParticipantOps.ReadProjectParticipants(access, own);
            Assert.Equal(3, read.Count);
            // OwnerId on a read participant carries the owner of its project.
            Assert.Contains(read, p => p.ParticipantType == EntityType.Company && p.ParticipantId == company && p.OwnerId == userId);
            // For userId this covers owned projects and projects shared with userId: 3 + 1 = 4
            // rows.
            IList<ProjectParticipant> all = ProjectParticipantOps.FindAllProjectParticipants(access, userId);
            Assert.Equal(4, all.Count);
            Assert.Contains(all, p => p.ProjectId == shared && p.OwnerId == otherUserId && p.ParticipantId == contact);

            ProjectParticipantOps.RemoveParticipant(access, Participant(own, EntityType.Contact, contact2));
            Assert.Equal(2, ProjectParticipantOps.ReadProjectParticipants(access, own).Count);
            // Removing by list empties own, while the shared project's participant with the same
            // contact id is kept.
            ProjectParticipantOps.RemoveParticipant(access, new List<ProjectParticipant> { Participant(own, EntityType.Contact, contact), Participant(own, EntityType.Company, company) });
            Assert.Empty(ProjectParticipantOps.ReadProjectParticipants(access, own));
            Assert.Single(ProjectParticipantOps.ReadProjectParticipants(access, shared));
        }

        [Fact]
        public void ParticipantsSystemContactIdsAndUserIds()
        {
            Guid project = NewProject("Own", userId);
            Guid contact1 = Guid.NewGuid(), contact2 = Guid.NewGuid(), plainContact = Guid.NewGuid();
            // An Admin relation from a contact to a user makes that contact count as a system
            // contact. plainContact has no relation, so both results below leave it out.
            EntityRelationOps.Insert(access, EntityType.Contact, contact1, EntityType.User, userId, EntityRelationType.Admin);
            EntityRelationOps.Insert(access, EntityType.Contact, contact2, EntityType.User, otherUserId, EntityRelationType.Admin);
            foreach (Guid contact in new[] { contact1, contact2, plainContact })
                ProjectParticipantOps.InsertParticipant(access, Participant(project, EntityType.Contact, contact));

            Assert.Equal(new[] { contact1, contact2 }.OrderBy(i => i), ProjectParticipantOps.GetProjectParticipantSystemContactIds(access, project).OrderBy(i => i));
            // Each system contact maps to its related user, giving userId and otherUserId.
            Assert.Equal(new[] { userId, otherUserId }.OrderBy(i => i), ProjectParticipantOps.GetProjectParticipantUserId(access, project).OrderBy(i => i));
        }

        [Fact]
        public void ProjectPropertyIsInUse()
        {
            Guid used = ProjectProperty.Insert(access, new ProjectProperty());
            Guid unused = ProjectProperty.Insert(access, new ProjectProperty());
            // IsInUse is true because a project refers to the property through PropertyId.
            ProjectOps.Insert(access, new Project { Name = "Alpha", OwnerId = userId, PropertyId = used });

            Assert.True(ProjectPropertyOps.IsInUse(access, used));
            Assert.False(ProjectPropertyOps.IsInUse(access, unused));
        }

        [Fact]
        public void AutoItemsSaveLoadUpdateRemove()
        {
            // Three ProjectCategory rows serve as MetaTypes, each carrying its inserted Id and its
            // name.
            MetaType[] types = new[] { "Call", "Mail", "Visit" }.Select(n => new MetaType { Id = EntityDao<ProjectCategory>.Insert(access, new ProjectCategory { CategoryName = n }), Name = n }).ToArray();
            ProjectAutoItem first = new ProjectAutoItem { MetaTypes = { types[0], types[1] } };
            ProjectAutoItem second = new ProjectAutoItem { MetaTypes = { types[2] } };
            // Save is expected to assign Id on the item, since first.Id is compared later.
            ProjectAutoItemOps.Save(access, first);
            ProjectAutoItemOps.Save(access, second);

            IList<ProjectAutoItem> items = ProjectAutoItemOps.LoadAll(access);
            Assert.Equal(2, items.Count);
            Assert.Equal(new[] { "Call", "Mail" }, items.Single(i => i.Id == first.Id).MetaTypes.Select(m => m.Name).OrderBy(n => n));

            first.MetaTypes = new List<MetaType> { types[1], types[2] };
            ProjectAutoItemOps.Update(access, first);
            ProjectAutoItemOps.Remove(access, second);
            ProjectAutoItem loaded = ProjectAutoItemOps.LoadAll(access).Single();
            Assert.Equal(first.Id, loaded.Id);
            Assert.Equal(new[] { "Mail", "Visit" }, loaded.MetaTypes.Select(m => m.Name).OrderBy(n => n));
            // Link rows are flagged, not deleted. The update drops Call from first (1), and
            // removing second flags its Visit link (2); Mail is expected to stay linked rather
            // than be removed and added again.
            Assert.Equal(2, EntityDao.Load<int>(access, "SELECT COUNT(*) FROM ProjectAutoItemToType WHERE IsRemoved = 1", null));
        }
    }
}
