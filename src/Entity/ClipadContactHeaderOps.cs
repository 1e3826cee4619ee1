/*
 * Reads and writes ClipadContactHeader rows through EntityDao, scoped by user and by contact Id or
 * Clipad id. Callers pass in and get back ClipadContactHeaderLong objects. Writes copy these into
 * a ClipadContactHeader before the DAO call, and Load wraps a found row in a new
 * ClipadContactHeaderLong. Delete, MarkAsDeleted and ResetLastSync first load the matching rows
 * and then delete or update them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Object.Utils;

namespace PELDEBEX.ServerCluster.Entity
{
    public class ClipadContactHeaderOps
    {
        public static void SaveOrUpdate(Access access, ClipadContactHeaderLong contactHeader)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", contactHeader.UserId);
            pa.Add("Id", contactHeader.Id);

            // Looks up by the (UserId, Id) pair. A null result is taken as no row yet, so the
            // method inserts; otherwise it overwrites ClipadId and LastSync on the existing row.
            ClipadContactHeader o = EntityDao<ClipadContactHeader>.Load(access, @"Where UserId = :UserId AND Id = :Id", pa);
            if (o == null)
            {
                o = new ClipadContactHeader();
                o.SetContactHeader(contactHeader);
                EntityDao<ClipadContactHeader>.Insert(access, o);
            }
            else
            {
                o.SetContactHeader(contactHeader);
                EntityDao<ClipadContactHeader>.Update(access, o);
            }
        }

        public static IList<ClipadContactHeaderLong> LoadAll(
            Access access,
            Guid userId)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", userId);
            string sql = $@"SELECT * FROM {nameof(ClipadContactHeader)} WHERE {nameof(ClipadContactHeader.UserId)} = :UserId";
            // Uses the non-generic EntityDao.LoadAll to map rows straight into
            // ClipadContactHeaderLong, with Constants.Timeout120.
            var list = EntityDao.LoadAll<ClipadContactHeaderLong>(access, sql, pa, Constants.Timeout120);

            // Every returned item is given the requested userId, whatever the mapping filled in.
            foreach (var header in list)
                header.UserId = userId;

            return list;
        }

        public static void Delete(
            Access access,
            ClipadContactHeaderLong contactHeader)
        {
            Parameters pa = new Parameters();
            string where;

            // Id takes priority. A non-empty Id selects by (UserId, Id); otherwise a non-null
            // ClipadId selects by (UserId, ClipadId); with neither, nothing is deleted.
            if (contactHeader.Id != Guid.Empty)
            {
                where = @" Where UserId = :UserId AND Id = :Id";
            }
            else if (contactHeader.ClipadId != null)
            {
                where = @" Where UserId = :UserId AND ClipadId = :ClipadId";
            }
            else
                return;

            pa.Add("UserId", contactHeader.UserId);
            pa.Add("Id", contactHeader.Id);
            pa.Add("ClipadId", contactHeader.ClipadId);

            // Every matching row is deleted, so several rows sharing one ClipadId for the user are
            // all removed.
            var list = EntityDao<ClipadContactHeader>.LoadAll(access, where, pa, Constants.Timeout120);
            foreach (var header in list)
                EntityDao<ClipadContactHeader>.Delete(access, header);
        }

        public static void MarkAsDeleted(
            Access access,
            ClipadContactHeaderLong contactHeader)
        {
            Parameters pa = new Parameters();
            pa.Add("Id", contactHeader.Id);

            // The filter is on Id alone, so rows with this contact Id are deleted for every user,
            // not only for contactHeader.UserId.
            string where = @" WHERE Id = :Id";

            var list = EntityDao<ClipadContactHeader>.LoadAll(access, where, pa, Constants.Timeout120);
            foreach (var header in list)
                EntityDao<ClipadContactHeader>.Delete(access, header);
        }

        public static void ResetLastSync(
            Access access,
            Guid userId)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", userId);

            string where = @" WHERE UserId = :UserId";

            var list = EntityDao<ClipadContactHeader>.LoadAll(access, where, pa, Constants.Timeout120);
            foreach (var header in list)
            {
                // SqlDateTime.MinValue is the smallest value a SQL Server datetime column accepts,
                // unlike DateTime.MinValue. Each of the user's headers gets the earliest LastSync
                // that can be stored.
                header.LastSync = SqlDateTime.MinValue.Value;
                EntityDao<ClipadContactHeader>.Update(access, header);
            }
        }

        public static ClipadContactHeaderLong Load(
            Access access,
            ClipadContactHeaderLong contactHeader)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", contactHeader.UserId);
            pa.Add("Id", contactHeader.Id);

            ClipadContactHeader header = EntityDao<ClipadContactHeader>.Load(
                                            access,
                                            @"Where UserId = :UserId AND Id = :Id",
                                            pa);
            // Returns null when no row matches the (UserId, Id) pair.
            if (header != null)
                return new ClipadContactHeaderLong(header);

            return null;
        }

        public static Guid LoadContactId(
            Access access,
            Guid userId,
            string clipadContactId)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", userId);
            pa.Add("ClipadContactId", clipadContactId);

            // Maps a Clipad id back to the contact Id for one user; LoadClipadContactId below does
            // the reverse lookup.
            var sql = "SELECT Id FROM ClipadContactHeader WHERE UserId = :UserId AND ClipadId = :ClipadContactId";
            return EntityDao.Load<Guid>(access, sql, pa);
        }

        public static string LoadClipadContactId(
            Access access,
            Guid userId,
            Guid contactId)
        {
            Parameters pa = new Parameters();
            pa.Add("UserId", userId);
            pa.Add("ContactId", contactId);

            var sql = "SELECT ClipadId FROM ClipadContactHeader WHERE UserId = :UserId AND Id = :ContactId";
            return EntityDao.Load<string>(access, sql, pa);
        }
    }
}
