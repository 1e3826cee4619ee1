/*
 * Loads the InfoFloHeader rows that the company-header query returns for one user, with the user
 * id bound as @User_Id. The class inherits EntityDao<InfoFloHeader> but calls the non-generic
 * EntityDao.LoadAll.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common.Sync;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Entity
{
    public class CompanyHeaderOps : EntityDao<InfoFloHeader>
    {
        public static IList<InfoFloHeader> LoadAll(Access access, Guid userId)
        {
            string commandText = Queries.CompanyHeaders.LoadAllQuery;
            Parameters parameters = new Parameters();
            parameters.Add("@User_Id", userId);

            return EntityDao.LoadAll<InfoFloHeader>(access, commandText, parameters);
        }
    }
}
