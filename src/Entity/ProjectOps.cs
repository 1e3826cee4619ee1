/*
 * Data access for projects. Lookups return ProjectShort by project id, ticket id or user.
 * Search-index bookkeeping stores DBIndexUpdateMethod values as their enum name strings. Insert
 * and Update wrappers stamp audit fields before writing through EntityDao<Project>. The user
 * stamps come from the request's UserId context header and are skipped when access.ReplicationMode
 * is true. SetDisable reads a project, changes one flag, and saves it through Update, so the audit
 * stamps apply there too.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ProjectOps
    {
        public static ProjectShort ProjectFromProjectId(Access access, Guid projectId)
        {
            Parameters parameters = new Parameters();
            String query = Queries.Project.ProjectFromProjectIdQuery;
            parameters.Add("projectId", projectId);
            return EntityDao.Load<ProjectShort>(access, query, parameters);
        }

        public static ProjectShort ProjectFromTicketId(Access access, string ticketId)
        {
            Parameters parameters = new Parameters();
            String query = Queries.Project.ProjectFromTicketIdQuery;
            parameters.Add("ticketId", ticketId);
            return EntityDao.Load<ProjectShort>(access, query, parameters);
        }

        public static IList<ProjectShort> LoadAllProjectsByUserId(Access access, Guid userId, int maxResult = 0)
        {
            Parameters parameters = new Parameters();
            // The query takes the same user id under two parameter names, so it is bound twice.
            parameters.Add("userId1", userId);
            parameters.Add("subUserId", userId);

            // A maxResult of zero or less means no cap: for example, 0 uses the uncapped overload,
            // while 50 passes 50 to the capped one.
            if (maxResult > 0)
                return EntityDao.LoadAll<ProjectShort>(access, maxResult, Queries.Project.LoadAllProjectsByUserId, parameters);
            return EntityDao.LoadAll<ProjectShort>(access, Queries.Project.LoadAllProjectsByUserId, parameters);
        }

        public static IList<ProjectShort> LoadAllProjectsByUserIdByCompleted(Access access, Guid userId, Boolean showCompleted)
        {
            // With showCompleted true this delegates to the uncapped loader; otherwise the same
            // two user parameters feed the not-completed query.
            if (showCompleted == true) return LoadAllProjectsByUserId(access, userId);

            Parameters parameters = new Parameters();
            parameters.Add("userId1", userId);
            parameters.Add("subUserId", userId);

            return EntityDao.LoadAll<ProjectShort>(access, Queries.Project.LoadAllProjectsByUserIdNotCompleted, parameters);
        }

        public static IList<Guid> LoadAllRequiredDeletedProjects(Access access)
        {
            String query = Queries.Project.ListAllRequiredDeletedProjectQuery;
            Parameters parameters = new Parameters();
            parameters.Add("indexUpdate", DBIndexUpdateMethod.Delete.ToString());
            // Returns at most 100 project ids per call.
            return EntityDao.LoadAll<Guid>(access, 100, query, parameters);
        }

        public static IList<Guid> LoadAllRequiredIndexProjectIds(Access access, DBIndexUpdateMethod indexUpdate)
        {
            // The lookup runs inside a MeasureExecutionTime scope whose label includes the
            // requested update method.
            using (new MeasureExecutionTime(string.Format("ProjectOps.LoadAllRequiredIndexProjectIds - {0}", indexUpdate)))
            {
                String query = Queries.Project.ListAllRequiredIndexProjectIdsQuery;
                Parameters parameters = new Parameters();
                parameters.Add("indexUpdate", indexUpdate.ToString());
                return EntityDao.LoadAll<Guid>(access, query, parameters);
            }
        }

        /// <summary>
        /// Marks the project as indexed: the revision is set to Indexed and indexTime to the
        /// current UTC time.
        /// </summary>
        public static void UpdateIndexFieldToReady(Access access, Guid id)
        {
            String query = Queries.Project.UpdateIndexField;
            Parameters parameters = new Parameters();
            parameters.Add("id", id);
            parameters.Add("revision", DBIndexUpdateMethod.Indexed.ToString());
            parameters.Add("indexTime", DateTime.UtcNow);
            access.ExecuteCommand(query, parameters);
        }

        public static void SetReIndexFlag(Access access, Guid id)
        {
            String query = Queries.Project.SetReIndexFlag;
            Parameters parameters = new Parameters();
            parameters.Add("id", id);
            // Setting the revision to Auto is what SetReIndexFlag writes, and unlike
            // UpdateIndexFieldToReady it leaves the index time unchanged.
            parameters.Add("revision", DBIndexUpdateMethod.Auto.ToString());
            access.ExecuteCommand(query, parameters);
        }

        public static Guid Insert(Access access, Project project)
        {
            // Outside replication mode, CreatedOn and ModifiedOn get the same UTC instant and both
            // user fields get the header user. In replication mode the project's own values are
            // inserted unchanged.
            if (access.ReplicationMode == false)
            {
                Guid headerUserId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                project.CreatedOn = project.ModifiedOn = DateTime.UtcNow;
                project.CreatedBy = project.ModifiedBy = headerUserId;
            }
            return EntityDao<Project>.Insert(access, project);
        }

        public static void Update(Access access, Project project)
        {
            if (access.ReplicationMode == false)
            {
                Guid headerUserId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                project.ModifiedBy = headerUserId;
            }
            // ModifiedOn is refreshed even in replication mode, while ModifiedBy is only set
            // outside it. Created fields are never touched here.
            project.ModifiedOn = DateTime.UtcNow;

            EntityDao<Project>.Update(access, project);
        }

        public static void SetDisable(Access access, Guid projectId, Boolean ifDisable)
        {
            Project project = EntityDao<Project>.Read(access, projectId);
            // A project id with no row is ignored without error.
            if (project != null)
            {
                project.IsDisabled = ifDisable;
                Update(access, project);
            }
        }
    }
}
