/*
 * Wraps one ADO.NET connection whose provider is picked from the configured database type: Oracle,
 * SQL Server, Firebird or SQLite, with Oracle as the fallback. It also runs parameterized commands
 * on that connection. The constructor only creates the connection object. StartConnection must
 * open it before ExecuteQuery or ExecuteReader is used. Both execute methods turn each
 * DatabaseVariable into a provider parameter before running the SQL. When one of the try blocks
 * catches an exception, the method logs it with a negative code and ends the process with that
 * same code as its exit status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Reflection;
using configurations;
using domain;
using file_manager;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Data.Sqlite;
using Oracle.ManagedDataAccess.Client;

namespace Database.Lib
{
    /// <summary>
    /// Biblioteca de comunicação básica com a Database
    /// </summary>
    public class Connection : IConnection
    {
        /// <summary>
        /// Created once by ConnectionFactory and shared by every command built in this class.
        /// </summary>
        private DbConnection _connection;
        private readonly string _connectionString;
        private readonly EnumDataBase _idfDatabase;
        private readonly ILog _logger;
        private readonly IAppSettings _settings;

        public Connection(IDataBaseConfig config, IAppSettings settings, ILog log)
        {
            _idfDatabase = config.DataBaseType;
            _settings = settings;
            _connectionString = config.ConnectionString;
            _logger = log;
            // Builds the provider object here without opening it, so the database is not contacted
            // until StartConnection runs.
            ConnectionFactory();
        }

        public string GetDataBaseName() => _connection.Database;

        /// <summary>
        /// Uses the same fallback as ConnectionFactory, so an unmapped type gets the Oracle prefix
        /// and an Oracle connection together.
        /// </summary>
        public string GetPrefixedParam() => _idfDatabase switch
        {
            EnumDataBase.Oracle => _settings.OraclePrefix,
            EnumDataBase.SqlServer => _settings.SqlServerPrefix,
            EnumDataBase.Firebird => _settings.FirebirdPrefix,
            EnumDataBase.SqLite => _settings.SqLitePrefix,
            _ => _settings.OraclePrefix
        };

        /// <summary>
        /// Método de criação da connection conforme o nosso ID da Database
        /// </summary>
        private void ConnectionFactory()
        {
            try
            {
                _connection = _idfDatabase switch
                {
                    EnumDataBase.Oracle => new OracleConnection(_connectionString),
                    EnumDataBase.SqlServer => new SqlConnection(_connectionString),
                    EnumDataBase.Firebird => new FbConnection(_connectionString),
                    EnumDataBase.SqLite => new SqliteConnection(_connectionString),
                    _ => new OracleConnection(_connectionString)
                };
            }
            catch (Exception ex)
            {
                _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, -1001, ex);
                // Exiting here keeps the object from living on with a null _connection that later
                // calls would dereference.
                Environment.Exit(-1001);
            }
        }

        /// <summary>
        /// Método de inicialização da conexão
        /// </summary>
        public void StartConnection()
        {
            try
            {
                // Opens the connection only from the Closed state, so a second call on an open
                // connection does nothing.
                if (_connection.State == ConnectionState.Closed)
                    _connection.Open();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, -1002, ex);
                // Writes to the console before logging, so the message is visible even when only
                // stdout is watched.
                Environment.Exit(-1002);
            }
        }

        /// <summary>
        /// Método básico para execução de INSERT, UPDATE e DELETE (preparado para ser executado com Bind Variables)
        /// </summary>
        /// <param name="query">Script SQL</param>
        /// <param name="parameters">Parâmetros para Bind Variables</param>
        /// <returns></returns>
        public bool ExecuteQuery(string query, ICollection<DatabaseVariable> parameters)
        {
            try
            {
                var cmd = _connection.CreateCommand();
                // An empty collection runs the SQL with no bind variables. A null collection
                // throws here and ends the process with -1003.
                foreach (var databaseVariable in parameters)
                {
                    var prm = cmd.CreateParameter();
                    prm.ParameterName = databaseVariable.ParameterName;
                    prm.Value = databaseVariable.Value;
                    prm.DbType = databaseVariable.DbType;
                    cmd.Parameters.Add(prm);
                }

                cmd.CommandText = query;
                // Zero removes the command time limit, so long INSERT, UPDATE or DELETE statements
                // are never cut off by the provider.
                cmd.CommandTimeout = 0;
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, -1003, ex);
                Environment.Exit(-1003);
            }

            // Reached only after ExecuteNonQuery succeeds, because every caught failure exits
            // first, so callers in practice only ever see true.
            return true;
        }

        /// <summary>
        /// Método básico para execução de SELECT (preparado para ser executado com Bind Variables)
        /// </summary>
        /// <param name="query">Script SQL</param>
        /// <param name="parameters">Parâmetros para Bind Variables</param>
        /// <returns></returns>
        public DbDataReader ExecuteReader(string query, ICollection<DatabaseVariable> parameters)
        {
            DbDataReader returnValue = null;
            try
            {
                var cmd = _connection.CreateCommand();
                // Fills parameters exactly as ExecuteQuery does. A null collection instead ends
                // the process with -1004.
                foreach (var databaseVariable in parameters)
                {
                    var prm = cmd.CreateParameter();
                    prm.ParameterName = databaseVariable.ParameterName;
                    prm.Value = databaseVariable.Value;
                    prm.DbType = databaseVariable.DbType;
                    cmd.Parameters.Add(prm);
                }

                cmd.CommandText = query;
                cmd.CommandTimeout = 1200; //20 minutos
                // The reader is returned still open and is not disposed here, so it keeps using
                // the shared connection until the caller closes it.
                returnValue = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                _logger.Error(MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, -1004, ex);
                Environment.Exit(-1004);
            }

            return returnValue;
        }
    }
}
