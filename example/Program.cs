/*
 * Sets up an in-memory database for the cluster, creates its tables and stores a user id in the
 * request headers, then inserts two contacts and a company and prints what the library reads back
 * for them. The order matters: the provider is registered before SetCluster names it, the schema
 * runs before any insert, and the header is set before the library calls.
 */
using System;
using System.IO;
using PELDEBEX.ServerCluster;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using SqlServerStandIn;

namespace PELDEBEX.ServerCluster.Example
{
    public class Program
    {
        public static void Main()
        {
            // The host's part: the database of the cluster (here the SQL Server stand-in, in memory), its tables, the logged-on user.
            SqlServerFactory.Register();
            // With Mode=Memory and Cache=Shared, every connection that uses the same Data Source
            // reaches one named in-memory SQLite database, which lasts only while a connection to
            // it stays open.
            Access.SetCluster(Constants.DatabaseCluster, SqlServerFactory.ProviderName, "Data Source=example;Mode=Memory;Cache=Shared");
            using Access access = Access.NewAccess(Constants.DatabaseCluster);
            access.ExecuteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql")), null);
            Guid userId = Guid.NewGuid();
            ContextHeader.SetHeader(RequestContext.UserId, userId);

            // The library's part.
            Guid adaId = ContactOps.Insert(access, new Contact { FirstName = "Ada", LastName = "Lovelace", UserId = userId });
            ContactOps.Insert(access, new Contact { FirstName = "Alan", LastName = "Turing", UserId = userId });
            Guid companyId = CompanyOps.Insert(access, new Company { Name = "Analytical Engines Ltd" });

            foreach (ContactOwner contact in ContactOps.LoadAllContactsByUserId(access, userId))
                Console.WriteLine($"contact {contact.ContactId}: {contact.FirstName} {contact.LastName}, owner {contact.OwnerId}");
            Console.WriteLine($"owner of {adaId}: {ContactOps.ContactFromContactId(access, adaId).OwnerId}");
            Console.WriteLine($"company {companyId}: {EntityOps.GetEntityName(access, new PELDEBEX.ServerCluster.Object.Entity { Id = companyId, EntityType = EntityType.Company })}");
        }
    }
}
