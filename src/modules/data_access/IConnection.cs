using System.Collections.Generic;
using System.Data.Common;

namespace Database.Lib
{
    /// <summary>
    /// Interface básica de comunicação com a Database
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Método básico para execução de INSERT, UPDATE e DELETE (preparado para ser executado com Bind Variables)
        /// </summary>
        /// <param name="query">Script SQL</param>
        /// <param name="parameters">Parâmetros para Bind Variables</param>
        bool ExecuteQuery(string query, ICollection<DatabaseVariable> parameters);

        /// <summary>
        /// Método básico para execução de SELECT (preparado para ser executado com Bind Variables)
        /// </summary>
        /// <param name="query">Script SQL</param>
        /// <param name="parameters">Parâmetros para Bind Variables</param>
        DbDataReader ExecuteReader(string query, ICollection<DatabaseVariable> parameters);

        /// <summary>
        /// Método de inicialização da conexão
        /// </summary>
        void StartConnection();

        /// <summary>
        /// Retorna o nome atual da conexão
        /// </summary>
        string GetDataBaseName();

        /// <summary>
        /// Retorna o prefixo da Database atual
        /// </summary>
        string GetPrefixedParam();
    }
}
