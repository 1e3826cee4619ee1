/*
 * Manages project membership. Participants are read with queries keyed by project or by user. They
 * are added or removed as Member relations from the project to the participant's entity, using
 * EntityRelationOps. The list overloads loop over the single-item versions, so each participant is
 * a separate relation call and an empty list does nothing.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectParticipantOps
    {
        public static List<ProjectParticipant> ReadProjectParticipants(Access access, Guid projectId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("projectId", projectId);
            return (List<ProjectParticipant>)EntityDao.LoadAll<ProjectParticipant>(access, Queries.ProjectParticipant.AllProjectParticipantsQuery, parameters);
        }

        public static IList<ProjectParticipant> FindAllProjectParticipants(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            // The query takes the same user id under two parameter names, so it is bound twice.
            parameters.Add("userId1", userId);
            parameters.Add("userId2", userId);
            return EntityDao.LoadAll<ProjectParticipant>(access, Queries.ProjectParticipant.ProjectParticipantByUserQuery, parameters);
        }

        public static IList<Guid> GetProjectParticipantSystemContactIds(Access access, Guid projectId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("projectId", projectId);
            return EntityDao.LoadAll<Guid>(access, Queries.ProjectParticipant.ProjectParticipantSystemContactIdQuery, parameters);
        }

        public static IList<Guid> GetProjectParticipantUserId(Access access, Guid projectId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("projectId", projectId);
            return EntityDao.LoadAll<Guid>(access, Queries.ProjectParticipant.ProjectParticipantSystemUserIdQuery, parameters);
        }

        public static void InsertParticipant(Access access, ProjectParticipant projectParticipant)
        {
            // The relation always goes from (Project, ProjectId) to the participant's entity type
            // and id, with type Member.
            EntityRelationOps.Insert(access, EntityType.Project, projectParticipant.ProjectId, projectParticipant.ParticipantEntity.EntityType, projectParticipant.ParticipantEntity.Id, EntityRelationType.Member);
        }

        public static void InsertParticipant(Access access, IList<ProjectParticipant> projectParticipants)
        {
            foreach (ProjectParticipant projectParticipant in projectParticipants)
                InsertParticipant(access, projectParticipant);
        }

        public static void RemoveParticipant(Access access, ProjectParticipant projectParticipant)
        {
            // This removes the same (project, participant type, participant id, Member) tuple that
            // InsertParticipant creates, so it only matches when the entity type and id are
            // identical.
            EntityRelationOps.Delete(access, EntityType.Project, projectParticipant.ProjectId, projectParticipant.ParticipantEntity.EntityType, projectParticipant.ParticipantEntity.Id, EntityRelationType.Member);
        }

        public static void RemoveParticipant(Access access, IList<ProjectParticipant> projectParticipants)
        {
            // Each participant is removed in turn; a failing call stops the loop, and participants
            // earlier in the list have already been removed.
            foreach (ProjectParticipant projectParticipant in projectParticipants)
                RemoveParticipant(access, projectParticipant);
        }
    }
}
