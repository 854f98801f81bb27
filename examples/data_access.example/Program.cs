using System;
using System.Data;
using configurations;
using Database.Lib;
using domain;
using file_manager;

namespace data_access.example
{
    /// <summary>
    /// Configuração da Database recebida pela linha de comando
    /// </summary>
    internal record DataBaseConfig(EnumDataBase DataBaseType, string ConnectionString) : IDataBaseConfig;

    /// <summary>
    /// Prefixos das Bind Variables de cada Database
    /// </summary>
    internal class AppSettings : IAppSettings
    {
        /// <summary>
        /// Only Oracle takes a colon; the other three kinds share "@" here
        /// </summary>
        public string OraclePrefix => ":";
        public string SqlServerPrefix => "@";
        public string FirebirdPrefix => "@";
        public string SqLitePrefix => "@";
    }

    /// <summary>
    /// Log de erros na saída de erro padrão
    /// </summary>
    internal class Log : ILog
    {
        public void Error(string className, string methodName, int code, Exception ex) =>
            Console.Error.WriteLine($"{className}.{methodName} {code}: {ex.Message}");
    }

    /// <summary>
    /// Exemplo de uso da Connection: cria a tabela item, grava, altera, apaga e lê com Bind Variables
    /// Argumentos: [tipo] [string de conexão] [nomes...]
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Enum.Parse throws on a name that is not an EnumDataBase member. With no arguments
            // the example runs on an in-memory SQLite database
            var kind = Enum.Parse<EnumDataBase>(args.Length > 0 ? args[0] : "SqLite");
            var config = new DataBaseConfig(kind, args.Length > 1 ? args[1] : "Data Source=:memory:");
            // Every argument after the connection string becomes a row, with ids 1, 2, 3... in
            // argument order
            var names = args.Length > 2 ? args[2..] : new[] { "alpha", "beta", "gamma" };
            var connection = new Connection(config, new AppSettings(), new Log());
            connection.StartConnection();
            var prefix = connection.GetPrefixedParam();
            Console.WriteLine($"database: {connection.GetDataBaseName()}");
            Console.WriteLine($"prefix: {prefix}");

            connection.ExecuteQuery("CREATE TABLE item (id INTEGER, name VARCHAR(40))", Array.Empty<DatabaseVariable>());
            for (var i = 0; i < names.Length; i++)
                connection.ExecuteQuery($"INSERT INTO item (id, name) VALUES ({prefix}id, {prefix}name)", new[] { Id(i + 1), Name(names[i]) });
            // Variables come in a different order from their placeholders; the test expects the
            // same update to take effect on SQLite
            connection.ExecuteQuery($"UPDATE item SET name = {prefix}name WHERE id = {prefix}id", new[] { Name(names[0].ToUpper()), Id(1) });
            // With a single name there is no id 2, so nothing is deleted
            connection.ExecuteQuery($"DELETE FROM item WHERE id = {prefix}id", new[] { Id(2) });

            // With the default names this prints "1 ALPHA" and "3 gamma". The reader is disposed
            // when Main returns
            using var reader = connection.ExecuteReader($"SELECT id, name FROM item WHERE id >= {prefix}id ORDER BY id", new[] { Id(1) });
            while (reader.Read())
                Console.WriteLine($"{reader.GetInt32(0)} {reader.GetString(1)}");
        }

        private static DatabaseVariable Id(int value) => new DatabaseVariable { ParameterName = "id", Value = value, DbType = DbType.Int32 };

        private static DatabaseVariable Name(string value) => new DatabaseVariable { ParameterName = "name", Value = value, DbType = DbType.String };
    }
}
