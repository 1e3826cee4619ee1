/*
 * Static helpers that read, write and delete ClipadProjectHeader rows through the generic
 * EntityDao, taking and returning ClipadProjectHeaderLong objects. Each method builds a fresh
 * Parameters set, binds it to a named query from Queries.ClipadProjectHeaders (or an inline
 * filter), and runs it on the caller's Access, so no state is kept between calls. Lookups of a
 * single header go by user id plus header id. Bulk operations first load the matching rows, then
 * update or delete them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadProjectHeaderOps
    {
        /// <summary>
        /// Upsert keyed by (UserId, Id): when no row is found, a new entity is filled from
        /// projectHeader and inserted; otherwise the loaded entity is overwritten with the same
        /// data and updated.
        /// </summary>
        public static void SaveOrUpdate(Access access, ClipadProjectHeaderLong projectHeader)
        {
            Parameters parameters = new Parameters();
            parameters.Add("userId", projectHeader.UserId);
            parameters.Add("id", projectHeader.Id);
            ClipadProjectHeader o = EntityDao<ClipadProjectHeader>.Load(access, Queries.ClipadProjectHeaders.LoadByIdQuery, parameters);
            if (o == null)
            {
                o = new ClipadProjectHeader();
                o.SetProjectHeader(projectHeader);
                EntityDao<ClipadProjectHeader>.Insert(access, o);
            }
            else
            {
                o.SetProjectHeader(projectHeader);
                EntityDao<ClipadProjectHeader>.Update(access, o);
            }
        }

        public static IList<ClipadProjectHeaderLong> LoadAll(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            String query = Queries.ClipadProjectHeaders.LoadByUserIdQuery;
            parameters.Add("userId", userId);
            IList<ClipadProjectHeaderLong> result = EntityDao.LoadAll<ClipadProjectHeaderLong>(access, query, parameters);
            // Each returned header gets UserId from the argument, so callers see it set whatever
            // the query mapped into that field.
            foreach (ClipadProjectHeaderLong clipadProjectHeader in result)
                clipadProjectHeader.UserId = userId;
            return result;
        }

        public static void Delete(Access access, ClipadProjectHeaderLong projectHeader)
        {
            Parameters parameters = new Parameters();
            String query;
            // A non-empty Id takes precedence over ClipadId; for example, Id empty with ClipadId
            // set selects LoadByClipadIdQuery, and with neither set the method returns without
            // deleting anything.
            if (projectHeader.Id != Guid.Empty)
            {
                query = Queries.ClipadProjectHeaders.LoadByIdQuery;
            }
            else if (projectHeader.ClipadId != null)
            {
                query = Queries.ClipadProjectHeaders.LoadByClipadIdQuery;
            }
            else return;
            // All three parameters are bound whichever query was chosen.
            parameters.Add("userId", projectHeader.UserId);
            parameters.Add("id", projectHeader.Id);
            parameters.Add("clipadId", projectHeader.ClipadId);
            IList<ClipadProjectHeader> projectHeaders = EntityDao<ClipadProjectHeader>.LoadAll(access, query, parameters);
            foreach (ClipadProjectHeader ph in projectHeaders)
            {
                EntityDao<ClipadProjectHeader>.Delete(access, ph);
            }
        }

        /// <summary>
        /// Loads every header row whose ProjectId equals projectHeader.Id, with no user filter, and
        /// deletes each one.
        /// </summary>
        public static void MarkAsDeleted(Access access, ClipadProjectHeaderLong projectHeader)
        {
            Parameters parameters = new Parameters();
            parameters.Add("projectId", projectHeader.Id);
            IList<ClipadProjectHeader> projectHeaders = EntityDao<ClipadProjectHeader>.LoadAll(access, " WHERE ProjectId = :projectId", parameters);
            foreach (ClipadProjectHeader ph in projectHeaders)
            {
                EntityDao<ClipadProjectHeader>.Delete(access, ph);
            }
        }

        public static void ResetLastSync(Access access, Guid userId)
        {
            Parameters parameters = new Parameters();
            String query = Queries.ClipadProjectHeaders.LoadByUserIdQuery;
            parameters.Add("userId", userId);
            IList<ClipadProjectHeader> projectHeaders = EntityDao<ClipadProjectHeader>.LoadAll(access, query, parameters);
            foreach (ClipadProjectHeader ph in projectHeaders)
            {
                // SqlDateTime.MinValue is the smallest value a SQL Server datetime column accepts,
                // unlike DateTime.MinValue, which lies outside that range.
                ph.LastSync = SqlDateTime.MinValue.Value;
                EntityDao<ClipadProjectHeader>.Update(access, ph);
            }
        }

        public static ClipadProjectHeaderLong Load(Access access, ClipadProjectHeaderLong projectHeader)
        {
            Parameters parameters = new Parameters();
            parameters.Add("userId", projectHeader.UserId);
            parameters.Add("id", projectHeader.Id);
            ClipadProjectHeader clipadProjectHeader = EntityDao<ClipadProjectHeader>.Load(access, Queries.ClipadProjectHeaders.LoadByIdQuery, parameters);

            // Returns null when no row matches; otherwise the entity is wrapped in a new
            // ClipadProjectHeaderLong.
            return clipadProjectHeader != null ? new ClipadProjectHeaderLong(clipadProjectHeader) : null;
        }
    }
}
