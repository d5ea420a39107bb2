/*
 * Gives the choices for the wood store database settings. It lists database names from the local
 * SQL Server Express instance, with a fixed default name always included, and tests whether a
 * user-supplied connection can be opened. Both use a three-second connect timeout, so an
 * unreachable server fails quickly.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace MiveTra.DigitalFactory.FileWatcher.Configuration
{
    public class WoodStoreDatabaseConfiguration : IWoodStoreDatabaseConfiguration
    {
        public const string DefaultSourceName = "localhost\\SQLEXPRESS";
        private const string _DefaultDbName = "lagerdb";
        private readonly ILogger<WoodStoreDatabaseConfiguration> _Logger;
        private const int _ConnectTimeout = 3;

        private readonly string[] _DbServers = 
        {
            "SQL Server",
        };

        public WoodStoreDatabaseConfiguration(ILogger<WoodStoreDatabaseConfiguration> logger)
        {
            _Logger = logger;
        }


        public IEnumerable<string> GetDatabaseNames(Config config)
        {
            // Uses Windows integrated sign-in against the default local SQL Express instance.
            var connectionString = string.Format("Data Source={0}; Integrated Security=True;Connection Timeout={1}", DefaultSourceName, _ConnectTimeout);
            // Seeding the default name means the list is never empty, even when the server cannot
            // be reached.
            var dbList = new List<string> { _DefaultDbName};
            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    using (var command = new SqlCommand("SELECT name from sys.databases", connection))
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            dbList.Add(reader[0].ToString());
                    // The case-insensitive Distinct removes the default again if the server also
                    // lists it, so lagerdb and LagerDB appear once.
                    return dbList.Distinct(StringComparer.OrdinalIgnoreCase);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and only the default name, plus anything already read, is
                // returned.
                _Logger.LogError("Error connecting to database in GetDatabaseNames: " + e.Message);
                return dbList.Distinct(StringComparer.OrdinalIgnoreCase);
            }
        }

        public bool TestDatabaseConnection(IDictionary<string, object> connectionStringDict)
        {
            var builder = new SqlConnectionStringBuilder();
            foreach (var keyValuePair in connectionStringDict)
            {
                // A key the builder does not recognise throws ArgumentException here, outside the
                // try below.
                builder[keyValuePair.Key] = keyValuePair.Value;
                // These are set after every copied key, so a non-empty dictionary cannot turn on
                // integrated security or change the timeout. An empty one leaves the builder
                // defaults.
                builder.IntegratedSecurity = false;
                builder.ConnectTimeout = _ConnectTimeout;
            }
            using (var conn = new SqlConnection(builder.ConnectionString))
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch (SqlException)
                {
                    // Only SqlException gives false; other failures reach the caller.
                    return false;
                }
            }
        }       

        /// <summary>
        /// The server types offered for selection; currently only SQL Server.
        /// </summary>
        public IEnumerable<string> GetDbServers => _DbServers;
    }
}
