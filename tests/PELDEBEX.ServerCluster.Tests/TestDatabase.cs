/*
 * Gives every derived test class its own database. Each instance registers a uniquely named
 * cluster, opens an access on it, runs the schema script and sets the request's user id before any
 * test code runs, and disposes the access afterwards.
 */
using System;
using System.IO;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.Common;
using SqlServerStandIn;

namespace PELDEBEX.ServerCluster.Tests
{
    /// <summary>
    /// A fresh stand-in database made from the library's Schema.sql, with a logged-on user.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        protected readonly Access access;
        protected readonly Guid userId = Guid.NewGuid();
        protected readonly Guid otherUserId = Guid.NewGuid();

        /// <summary>
        /// Runs once before the first instance, so the provider is registered before any
        /// constructor calls Access.SetCluster with its name.
        /// </summary>
        static TestDatabase()
        {
            SqlServerFactory.Register();
        }

        protected TestDatabase()
        {
            // A fresh GUID per instance names both the cluster and the data source, so rows
            // written by one test never reach another.
            Cluster = Guid.NewGuid().ToString();
            Access.SetCluster(Cluster, SqlServerFactory.ProviderName, $"Data Source={Cluster};Mode=Memory;Cache=Shared");
            access = Access.NewAccess(Cluster);
            // The schema must exist before any insert in derived constructors or tests; the script
            // is read from the Database folder beside the test binaries.
            access.ExecuteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Database", "Schema.sql")), null);
            // Code that reads the user from the request context then sees userId, the same id the
            // tests pass explicitly to the ops calls.
            ContextHeader.SetHeader(RequestContext.UserId, userId);
        }

        protected string Cluster { get; }

        public void Dispose()
        {
            // xUnit disposes each test class instance after its test, so every per-test access is
            // released.
            access.Dispose();
        }
    }
}
