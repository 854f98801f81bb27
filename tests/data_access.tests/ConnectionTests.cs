/*
 * Tests the Connection class through xUnit. Each test builds a Connection from a test config,
 * prefix settings and a Log that throws, then checks a SQLite round trip, the prefix chosen for
 * each database kind, and, by running the example program as a separate process, the exit code and
 * log line when the database cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using configurations;
using Database.Lib;
using domain;
using file_manager;
using Xunit;

namespace data_access.tests
{
    /// <summary>
    /// Configuração da Database entregue pelo teste
    /// </summary>
    internal record DataBaseConfig(EnumDataBase DataBaseType, string ConnectionString) : IDataBaseConfig;

    /// <summary>
    /// Prefixos distintos para cada Database
    /// </summary>
    internal record AppSettings(string OraclePrefix, string SqlServerPrefix, string FirebirdPrefix, string SqLitePrefix) : IAppSettings;

    /// <summary>
    /// Log que relança o erro, para que o teste falhe em vez de encerrar o processo
    /// </summary>
    internal class Log : ILog
    {
        public void Error(string className, string methodName, int code, Exception ex) =>
            throw new Exception($"{className}.{methodName} {code}", ex);
    }

    public class ConnectionTests
    {
        /// <summary>
        /// Every kind gets a different prefix, so the prefix test can tell which setting was
        /// picked. In the example program, SqlServer, Firebird and SqLite all share "@".
        /// </summary>
        private static readonly AppSettings Settings = new(":", "@", "?", "$");

        private static DatabaseVariable Variable(string name, object value, DbType type) =>
            new DatabaseVariable { ParameterName = name, Value = value, DbType = type };

        [Fact]
        public void WritesAndReadsWithBindVariablesOnSqLite()
        {
            // A new temporary directory gives each run an empty database file.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "test.db");
            var connection = new Connection(new DataBaseConfig(EnumDataBase.SqLite, $"Data Source={file}"), Settings, new Log());
            connection.StartConnection();
            // Outra instância, com outra Database, não pode tomar a conexão da primeira
            _ = new Connection(new DataBaseConfig(EnumDataBase.SqLite, "Data Source=:memory:"), Settings, new Log());
            var p = connection.GetPrefixedParam();

            connection.ExecuteQuery("CREATE TABLE item (id INTEGER, name VARCHAR(40))", Array.Empty<DatabaseVariable>());
            // Inserts ids 1, 2 and 3. Each insert binds its own id and name under the configured
            // prefix.
            foreach (var (id, name) in new[] { (1, "kiwi"), (2, "lime"), (3, "mango") })
                connection.ExecuteQuery($"INSERT INTO item (id, name) VALUES ({p}id, {p}name)",
                    new[] { Variable("id", id, DbType.Int32), Variable("name", name, DbType.String) });
            connection.ExecuteQuery($"UPDATE item SET name = {p}name WHERE id = {p}id",
                new[] { Variable("name", "KIWI", DbType.String), Variable("id", 1, DbType.Int32) });
            connection.ExecuteQuery($"DELETE FROM item WHERE id = {p}id", new[] { Variable("id", 2, DbType.Int32) });

            var rows = new List<string>();
            using (var reader = connection.ExecuteReader($"SELECT id, name FROM item WHERE id >= {p}id ORDER BY id", new[] { Variable("id", 1, DbType.Int32) }))
                while (reader.Read())
                    rows.Add($"{reader.GetInt32(0)} {reader.GetString(1)}");

            // Row 1 was renamed to KIWI and row 2 was deleted. That leaves ids 1 and 3, listed in
            // id order.
            Assert.Equal(new[] { "1 KIWI", "3 mango" }, rows);
            // "main" is the name SQLite gives to the primary database of a connection.
            Assert.Equal("main", connection.GetDataBaseName());
        }

        /// <summary>
        /// The last case expects an undefined kind (99) to give ":", the same prefix as Oracle.
        /// </summary>
        [Theory]
        [InlineData(EnumDataBase.Oracle, ":")]
        [InlineData(EnumDataBase.SqlServer, "@")]
        [InlineData(EnumDataBase.Firebird, "?")]
        [InlineData(EnumDataBase.SqLite, "$")]
        [InlineData((EnumDataBase)99, ":")]
        public void GivesThePrefixOfTheConfiguredKind(EnumDataBase kind, string prefix) =>
            Assert.Equal(prefix, new Connection(new DataBaseConfig(kind, ""), Settings, new Log()).GetPrefixedParam());

        [Fact]
        public void LogsAndExitsWithCodeWhenTheDatabaseCannotBeOpened()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardError = true, RedirectStandardOutput = true };
            // The example assembly is expected in the test output directory.
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "data_access.example.dll"));
            start.ArgumentList.Add("SqLite");
            // The random directory does not exist, so SQLite cannot create missing.db and opening
            // fails.
            start.ArgumentList.Add($"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "missing.db")}");
            using var process = Process.Start(start);
            // Stderr is read to the end before WaitForExit, so a full pipe cannot block the child
            // process.
            var error = process.StandardError.ReadToEnd();
            process.WaitForExit();

            // The exit code keeps only the low byte: -1002 mod 256 = 22.
            Assert.Equal(22, process.ExitCode); // -1002 no Linux
            Assert.Contains("Connection.StartConnection -1002", error);
        }
    }
}
