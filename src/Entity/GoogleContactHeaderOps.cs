/*
 * Persists and reads Google contact sync headers per user and account email address. SaveOrUpdate,
 * Load and Delete look up stored GoogleContactHeader rows using fields of a
 * GoogleContactHeaderLong. LoadAll runs two queries, one for the headers and one for the email
 * addresses of the user's headers, and joins them in memory by header id. MarkAsDeleted flags rows
 * instead of removing them, and ResetLastSync sets LastSync to Constants.SqlMinimumDateTime for
 * one account's headers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class GoogleContactHeaderOps
    {
        public static void SaveOrUpdate(Access access, GoogleContactHeaderLong contactHeader)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", contactHeader.UserId);
            parameters.Add("@Id", contactHeader.Id);
            parameters.Add("@EmailAddress", contactHeader.EmailAddress);

            // The lookup matches on user, id and email address. A null result leads to inserting a
            // new header; otherwise the loaded row is updated. In both paths SetContactHeader
            // takes its values from contactHeader.
            GoogleContactHeader header = EntityDao<GoogleContactHeader>.Load(access, Queries.GoogleContactHeaders.LoadByIdQuery, parameters);

            if (header == null)
            {
                header = new GoogleContactHeader();
                header.SetContactHeader(contactHeader);
                EntityDao<GoogleContactHeader>.Insert(access, header);
            }
            else
            {
                header.SetContactHeader(contactHeader);
                EntityDao<GoogleContactHeader>.Update(access, header);
            }
        }

        public static IList<GoogleContactHeaderLong> LoadAll(Access access, Guid userId, string headerEmailAddress)
        {
            string commandText;
            Parameters parameters;
            IList<GoogleContactHeaderLong> headers;

            commandText = Queries.GoogleContactHeaders.LoadAllByEmailAddressQuery;
            parameters = new Parameters();
            parameters.Add("@User_Id", userId);
            parameters.Add("@EmailAddress", headerEmailAddress);
            headers = EntityDao.LoadAll<GoogleContactHeaderLong>(access, commandText, parameters);

            // This query is bound only to the user, so it returns addresses for all of the user's
            // headers, not only those under headerEmailAddress; ids with no matching header are
            // ignored by the join below.
            commandText = Queries.GoogleContactHeaders.LoadAllEmailAddressesQuery;
            parameters = new Parameters();
            parameters.Add("@User_Id", userId);
            // The rows are read afterwards from access.Connection.ADOReader, so Query must run
            // first; the using block disposes the reader once the rows are read.
            access.Query(commandText, parameters);

            IDictionary<Guid, IList<string>> emailAddressDictionary = new Dictionary<Guid, IList<string>>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    // The direct casts throw if either column is DBNull. Example: rows (A,x),
                    // (A,y), (B,z) give A→[x,y] and B→[z].
                    Guid id = (Guid)reader["Header_Id"];
                    string emailAddress = (string)reader["EmailAddress"];

                    if (emailAddressDictionary.ContainsKey(id))
                        emailAddressDictionary[id].Add(emailAddress);
                    else
                        emailAddressDictionary.Add(id, new List<string> { emailAddress });
                }
            }

            foreach (GoogleContactHeaderLong googleContactHeaderLong in headers)
            {
                // Each header gets UserId from the argument. A header with no address rows gets an
                // empty list, so EmailAddresses is never null after this loop.
                googleContactHeaderLong.UserId = userId;
                IList<string> emailAddresses;
                if (!emailAddressDictionary.TryGetValue(googleContactHeaderLong.Id, out emailAddresses))
                    emailAddresses = new List<string>();
                googleContactHeaderLong.EmailAddresses = emailAddresses;
            }

            return headers;
        }

        public static void Delete(Access access, GoogleContactHeaderLong contactHeader)
        {
            string commandText;
            Parameters parameters = new Parameters();
            // Id takes precedence. A non-empty Id selects the by-id query; otherwise a non-null
            // GoogleId selects the by-GoogleId query. With neither set, the method returns without
            // deleting anything.
            if (contactHeader.Id != Guid.Empty)
            {
                commandText = Queries.GoogleContactHeaders.LoadByIdQuery;
            }
            else if (contactHeader.GoogleId != null)
            {
                commandText = Queries.GoogleContactHeaders.LoadByGoogleIdQuery;
            }
            else
            {
                return;
            }

            // All four parameters are bound in every case, so whichever query was chosen finds the
            // names it uses.
            parameters.Add("@User_Id", contactHeader.UserId);
            parameters.Add("@Id", contactHeader.Id);
            parameters.Add("@GoogleId", contactHeader.GoogleId);
            parameters.Add("@EmailAddress", contactHeader.EmailAddress);

            // Every returned row is deleted one at a time; if no rows match, nothing is deleted.
            IList<GoogleContactHeader> headers = EntityDao<GoogleContactHeader>.LoadAll(access, commandText, parameters);
            foreach (GoogleContactHeader googleHeader in headers)
                EntityDao<GoogleContactHeader>.Delete(access, googleHeader);
        }

        public static void MarkAsDeleted(Access access, GoogleContactHeaderLong contactHeader)
        {
            // Only user and id are bound, so the email address plays no part. Matching rows stay
            // in the table with IsDeleted set.
            string commandText = Queries.GoogleContactHeaders.LoadByUserIdAndIdQuery;
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", contactHeader.UserId);
            parameters.Add("@Id", contactHeader.Id);

            IList<GoogleContactHeader> headers = EntityDao<GoogleContactHeader>.LoadAll(access, commandText, parameters);
            foreach (GoogleContactHeader header in headers)
            {
                header.IsDeleted = true;
                EntityDao<GoogleContactHeader>.Update(access, header);
            }
        }

        public static void ResetLastSync(Access access, Guid userId, string emailAddress)
        {
            string commandText = Queries.GoogleContactHeaders.LoadByUserIdAndEmailAddressQuery;
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", userId);
            parameters.Add("@EmailAddress", emailAddress);

            // Each header that matches the user and email address gets LastSync set to
            // Constants.SqlMinimumDateTime and is saved with its own update.
            IList<GoogleContactHeader> headers = EntityDao<GoogleContactHeader>.LoadAll(access, commandText, parameters);
            foreach (GoogleContactHeader header in headers)
            {
                header.LastSync = Constants.SqlMinimumDateTime;
                EntityDao<GoogleContactHeader>.Update(access, header);
            }
        }

        public static GoogleContactHeaderLong Load(Access access, GoogleContactHeaderLong contactHeader)
        {
            // Same query and parameters as the lookup in SaveOrUpdate. Returns null when nothing
            // matches; otherwise it wraps the loaded row in a new GoogleContactHeaderLong.
            string commandText = Queries.GoogleContactHeaders.LoadByIdQuery;
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", contactHeader.UserId);
            parameters.Add("@EmailAddress", contactHeader.EmailAddress);
            parameters.Add("@Id", contactHeader.Id);

            GoogleContactHeader googleContactHeader = EntityDao<GoogleContactHeader>.Load(access, commandText, parameters);
            return googleContactHeader == null ? null : new GoogleContactHeaderLong(googleContactHeader);
        }
    }
}
