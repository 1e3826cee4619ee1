/*
 * Opens and wraps a database connection for a named cluster. SetCluster registers a provider name
 * and a connection string, and NewAccess looks them up, creates a connection through
 * DbProviderFactories and opens it. Every command goes through CreateCommand, which rewrites :name
 * placeholders to @name and binds the Parameters. Query leaves its reader on the shared Connection
 * object, and a later Query disposes that reader before replacing it. Dispose closes the reader
 * and then the connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// One open connection to the database of a cluster.
    /// </summary>
    public class Access : IDisposable
    {
        /// <summary>
        /// Maps a cluster name to its provider name and connection string. It is static and shared
        /// across threads, so SetCluster and NewAccess take a lock on it.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> Clusters =
            new Dictionary<string, KeyValuePair<string, string>>();

        public Access(DbConnection connection)
        {
            Connection = new Connection(connection);
        }

        /// <summary>
        /// Sets the ADO.NET provider (as registered with DbProviderFactories) and the connection string of a cluster.
        /// </summary>
        public static void SetCluster(string cluster, string providerName, string connectionString)
        {
            // A later call for the same cluster replaces the earlier setting. Access objects that
            // are already open keep their own connection.
            lock (Clusters)
                Clusters[cluster] = new KeyValuePair<string, string>(providerName, connectionString);
        }

        public static Access NewAccess(string cluster)
        {
            KeyValuePair<string, string> setting;
            lock (Clusters)
            {
                // An unknown cluster fails here, before any connection is created.
                if (!Clusters.TryGetValue(cluster, out setting))
                    throw new InvalidOperationException($"No database is set for cluster '{cluster}'.");
            }
            // The setting was copied out, so the lock covers only the lookup and not the creation
            // or opening of the connection.
            DbConnection connection = DbProviderFactories.GetFactory(setting.Key).CreateConnection();
            connection.ConnectionString = setting.Value;
            try
            {
                connection.Open();
            }
            catch
            {
                // A failed Open disposes the new connection before rethrowing, so the caller gets
                // no Access and no connection is left behind.
                connection.Dispose();
                throw;
            }
            return new Access(connection);
        }

        public bool ReplicationMode { get; set; }

        public Connection Connection { get; }

        public int ExecuteCommand(string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            using (DbCommand command = CreateCommand(sql, parameters, timeout))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs a query and leaves its reader in Connection.ADOReader.
        /// </summary>
        public void Query(string sql, Parameters parameters, int timeout = Constants.Timeout30)
        {
            // Disposes the reader of any earlier Query before replacing it, so that reader is not
            // left open.
            Connection.ADOReader?.Dispose();
            DbCommand command = CreateCommand(sql, parameters, timeout);
            Connection.ADOReader = command.ExecuteReader();
        }

        internal DbCommand CreateCommand(string sql, Parameters parameters, int timeout)
        {
            DbCommand command = Connection.DbConnection.CreateCommand();
            // Placeholders written as :name become @name here; see ToProviderText.
            command.CommandText = ToProviderText(sql);
            command.CommandTimeout = timeout;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    DbParameter p = command.CreateParameter();
                    // Parameters stores names without a prefix, so @ is added back here.
                    p.ParameterName = "@" + parameter.Key;
                    object value = parameter.Value;
                    // A null value is sent as DBNull, and an enum is sent as its member name, so a
                    // member named Blue goes as the text "Blue" and not as a number.
                    p.Value = value == null ? DBNull.Value : value is Enum ? value.ToString() : value;
                    command.Parameters.Add(p);
                }
            }
            return command;
        }

        /// <summary>
        /// Turns :name placeholders into @name; '::' and text in quotes stay.
        /// </summary>
        internal static string ToProviderText(string sql)
        {
            // Example: "WHERE a = :Id AND b = 'x:y' AND c::int" gives "WHERE a = @Id AND b = 'x:y'
            // AND c::int". The colon inside quotes is skipped. In '::' neither colon changes,
            // because the first is followed by ':' and the second follows ':'. A colon followed by
            // a digit, or at the end, also stays.
            StringBuilder text = new StringBuilder(sql.Length);
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // A doubled quote inside a literal, as in 'it''s', flips the state twice, so the
                // state is still right when the literal closes.
                if (c == '\'')
                    quoted = !quoted;
                else if (c == ':' && !quoted && i + 1 < sql.Length && (i == 0 || sql[i - 1] != ':')
                         && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_'))
                    c = '@';
                text.Append(c);
            }
            return text.ToString();
        }

        public void Dispose()
        {
            // Closes the reader first and then the connection it reads from.
            Connection.ADOReader?.Dispose();
            Connection.DbConnection.Dispose();
        }
    }

    /// <summary>
    /// Holds the open DbConnection and the reader left by the last Access.Query; the owning Access
    /// disposes both.
    /// </summary>
    public class Connection
    {
        public Connection(DbConnection connection)
        {
            DbConnection = connection;
        }

        public DbConnection DbConnection { get; }

        /// <summary>
        /// The reader of the last Access.Query.
        /// </summary>
        public DbDataReader ADOReader { get; set; }
    }
}
