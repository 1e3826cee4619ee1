/*
 * Loads and saves companies and their owner records through EntityDao and named queries, mostly
 * returning ids or lightweight CompanyOwner rows rather than full Company entities. Insert and
 * Update stamp audit fields from the request's user header unless the access is in replication
 * mode, and Insert also sets the owner to that user. SetDisable goes through Update, so disabling
 * a company also refreshes ModifiedOn. LoadAllCompaniesByUserId joins two result sets in memory to
 * attach email addresses to owners. Index bookkeeping follows the category pattern: callers list
 * ids by index state, then mark each id as indexed or flag it for re-indexing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CompanyOps
    {
        #region Load Methods

        public static CompanyOwner CompanyFromCompanyId(Access access, Guid companyId)
        {
            Parameters p = new Parameters();
            p.Add("@companyId", companyId);
            return EntityDao.Load<CompanyOwner>(access, Queries.Company.CompanyFromCompanyIdQuery, p);
        }

        /// <summary>
        /// Loads list of companies.
        /// </summary>
        /// <param name="access"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static IList<CompanyOwner> CompanyFromIds(Access access, IList<Guid> ids)
        {
            // Uses the id-list loader, so the whole list is sent in one call instead of one query
            // per id.
            return EntityDao.LoadAllByIds<CompanyOwner>(access, Queries.Company.CompanyFromIdsQuery, ids);
        }

        public static IList<CompanyOwner> LoadAllCompaniesByUserId(Access access, Guid userId)
        {
            string query = Queries.Company.LoadAllCompaniesByUserId;
            Parameters p = new Parameters();
            p.Add("@userId", userId);
            // The same parameter set, holding only @userId, is reused for the email query below,
            // so both result sets cover the same user.
            IList<CompanyOwner> companyOwners = EntityDao.LoadAll<CompanyOwner>(access, query, p);


            // Get all email addresses.
            query = Queries.Company.LoadAllCompanyEmailPropertyByUserId;
            IList<EmailAddressProperty> expandedEmailAddresses = EntityDao.LoadAll<EmailAddressProperty>(access, query, p);
            IDictionary<Guid, IList<PELDEBEX.ServerCluster.Property.EmailAddress>> emailAddresses =
                new Dictionary<Guid, IList<Property.EmailAddress>>();
            // Groups the flat email rows by EntityId. Example: rows (X, a), (X, b) and (Y, c) give
            // X mapped to [a, b] and Y mapped to [c], with row order kept inside each list.
            foreach (EmailAddressProperty address in expandedEmailAddresses)
            {
                if (!emailAddresses.TryGetValue(address.EntityId, out IList<Property.EmailAddress> emailList))
                {
                    emailList = new List<PELDEBEX.ServerCluster.Property.EmailAddress>();
                    emailAddresses[address.EntityId] = emailList;
                }
                emailList.Add(address.ToEmailAddress());
            }
            foreach (CompanyOwner companyOwner in companyOwners)
            {
                // Owners are matched on CompanyId against EntityId. An owner with no email rows is
                // skipped, so its EmailAddresses stays as the first query loaded it.
                if (emailAddresses.TryGetValue(companyOwner.CompanyId,
                                               out IList<Property.EmailAddress> addresses))
                {
                    companyOwner.EmailAddresses = addresses;
                }
            }
            return companyOwners;
        }


        public static Guid GetSystemCompanyId(Access access, Guid contactId)
        {
            string query = Queries.Company.GetSystemCompanyId;
            Parameters p = new Parameters();
            p.Add("@contactId", contactId);
            return EntityDao.Load<Guid>(access, query, p);
        }

		public static void SetDisable(Access access, Guid companyId, bool ifDisable)
		{
            // An id that reads back null is silently ignored, and nothing is written.
            Company company = EntityDao<Company>.Read(access, companyId);
            if (company != null)
            {
                company.IsDisabled = ifDisable;
                // Calling Update instead of writing directly also stamps ModifiedOn, and
                // ModifiedBy too outside replication mode.
                Update(access, company);
            }
        }

        public static Guid GetOwnerUserId(Access access, Guid companyId)
        {
            string query = Queries.Company.GetOwnerUserIdQuery;
            Parameters p = new Parameters();
            p.Add("@companyId", companyId);
            return EntityDao.Load<Guid>(access, query, p);

        }

        /// <summary>
        /// Load a list of user id using company id who has relation with given company.
        /// </summary>
        /// <param name="access"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static IList<Guid> GetRelatedUserId(Access access, Guid companyId)
        {
            string query = Queries.Company.GetRelatedUserIdQuery;
            Parameters p = new Parameters();
            p.Add("@companyId", companyId);
            return EntityDao.LoadAll<Guid>(access, query, p);
        }

        #endregion  // Load Methods

        #region Index methods
        /// <summary>
		/// Loads all of the company ids that needs an index update, based on the
		/// DBIndexUpdateMethod requested.
		/// </summary>
		/// <param name="access"></param>
		/// <param name="indexUpdate"></param>
		/// <returns></returns>
		public static IList<Guid> LoadAllRequiredIndexCompanyIds(Access access,
                                                                  DBIndexUpdateMethod indexUpdate)
		{
            using MeasureExecutionTime measure =
                new MeasureExecutionTime($"*** LoadAllRequiredIndexCompanyIds({indexUpdate}) ***");
			// Unlike the category version, only ids are returned here, so callers read each
			// company separately.
			string query = Queries.Company.ListAllRequiredIndexCompanyIdsQuery;
            Parameters p = new Parameters();
			p.Add("@IndexUpdate", indexUpdate.ToString());
            return EntityDao.LoadAll<Guid>(access, query, p);
		}

        public static void UpdateIndexField(Access access, Guid id)
        {
            string query = Queries.Company.UpdateIndexField;
            Parameters p = new Parameters();
            p.Add("@Id", id);
            // The Indexed state is bound as @revision, and @indexTime records when the row was
            // marked.
            p.Add("@revision", DBIndexUpdateMethod.Indexed.ToString());
            p.Add("@indexTime", DateTime.UtcNow);
            access.ExecuteCommand(query, p);

        }

        public static void SetReIndexFlag(Access access, Guid id)
        {
            string query = Queries.Company.SetReIndexFlag;
            Parameters p = new Parameters();
            p.Add("@Id", id);
            access.ExecuteCommand(query, p);
        }
        #endregion

        public static IList<Guid> GetLastModifiedIds(Access access, int maxNumber, PELDEBEX.ServerCluster.Object.Entity owner)
        {
            Parameters p = new Parameters();
            p.Add("@userId", owner.Id);
            // Reads at most maxNumber modification rows for the owner and keeps only their company
            // ids, in the order the query returns them.
            return EntityDao.LoadAll<CompanyModificationDate>(access,
                                                            maxNumber,
                                                            Queries.Company.
                                                                LastModifiedCompaniesFromOwnerByNumber,
                                                            p)
                          .Select(cmd => cmd.CompanyId)
                          .ToList();
        }

        #region Modify methods


        /// <summary>
		/// Inserts a company into the given database.
		/// </summary>
		/// <param name="access"></param>
		/// <param name="company"></param>
		/// <returns></returns>
		public static Guid Insert(Access access, Company company)
		{
			if (!access.ReplicationMode)
			{
                Guid userId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                company.ModifiedOn = company.CreatedOn = DateTime.UtcNow;
                // The creating user becomes creator, modifier and owner, so any OwnerId set by the
                // caller is replaced outside replication mode.
                company.ModifiedBy = company.CreatedBy = company.OwnerId = userId;
            }

            return EntityDao<Company>.Insert(access, company);
		}

		public static void Update(Access access, Company company)
		{
			if(!access.ReplicationMode)
			{
                Guid userId = ContextHeader.GetHeader<Guid>(RequestContext.UserId);
                company.ModifiedBy = userId;
			}
            // ModifiedOn is stamped in every mode, while ModifiedBy is set only outside
            // replication mode.
            company.ModifiedOn = DateTime.UtcNow;
            EntityDao<Company>.Update(access, company);
		}

        #endregion // Modify methods

        public static string ReadCompanyNameFromContactId(Access access, Guid contactId)
        {
            Parameters parameters = new Parameters();
            parameters.Add("@contactId", contactId);
            const string query = Queries.Company.CompanyNameFromContactIdQuery;
            return EntityDao.Load<string>(access, query, parameters);
        }
        public static Guid LoadFirstCreatedCompanyId(Access access, IList<Guid> companyIds)
        {
            // Only the first returned id is used, so the query's ordering decides which company
            // counts as first created.
            var companyList = EntityDao.LoadAllByIds<Guid>(access,
                Queries.Company.LoadFirstCreatedCompanyIdsQuery, companyIds);
            // An empty result, including an empty input list, yields Guid.Empty rather than an
            // exception.
            if (companyList.Count <= 0)
            {
                return Guid.Empty;
            }
            return companyList[0];
        }

        public static Guid LoadCompanyByName(Access access, Guid userId, string name)
        {
            Parameters p = new Parameters();
            p.Add("@OwnerId", userId);
            p.Add("@CompanyName", name);
            string query = Queries.Company.LoadCompanyQuery;
            // Tries the user's own companies first; only when that lookup yields Guid.Empty does
            // it run the shared-company query with the same parameters.
            Guid companyId = EntityDao.Load<Guid>(access, query, p);
            if (companyId == Guid.Empty)
            {
                query = Queries.Company.LoadSharedCompanyQuery;
                companyId = EntityDao.Load<Guid>(access, query, p);
            }
            return companyId;
        }

        /// <summary>
        /// Like contacts, there can be contacts for other users. It would be natural
        /// to pull all of the entities that are related to that contact by the passed
        /// in user id.  
        /// </summary>
        /// <param name="access"></param>
        /// <param name="userId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IList<Guid> LoadCompanyIdsByName(Access access, Guid userId, string name)
        {
            Parameters p = new Parameters();
            p.Add("@OwnerId", userId);
            p.Add("@CompanyName", name);
            // Uses the same query as LoadCompanyByName but returns every match, and it has no
            // fallback to shared companies.
            string query = Queries.Company.LoadCompanyQuery;
            return EntityDao.LoadAll<Guid>(access, query, p);
        }

        public static IList<Guid> LoadAllRelatedCompanyIds(Access access, Guid userId, Guid contactId)
        {
            Parameters p = new Parameters();
            p.Add("@userId", userId);
            p.Add("@contactId", contactId);
            // Both the user and the contact are bound, so the result depends on the pair and not
            // on the contact alone.
            const string query = Queries.Company.LoadAllRelatedCompanies;
            return EntityDao.LoadAll<Guid>(access, query, p);
        }
    }
}
