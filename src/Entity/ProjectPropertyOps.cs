/*
 * Reports whether a project property is in use by running a count query keyed on its id.
 */
namespace PELDEBEX.ServerCluster.Entity
{
    using System;
    using Database;

    public class ProjectPropertyOps
    {
        public static bool IsInUse(Access access, Guid propertyId)
        {
            var queryString = Queries.ProjectProperty.IsProjectPropertyInUseQuery;
            var parameters = new Parameters();
            parameters.Add("@PropertyId", propertyId);
            // The query yields an int count, so 0 gives false and 1 or more gives true.
            return EntityDao.Load<int>(access, queryString, parameters, Constants.Timeout30) > 0;
        }
    }
}
