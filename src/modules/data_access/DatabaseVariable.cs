using System.Data;

namespace Database.Lib
{
    /// <summary>
    /// Estrutura utilizada para implementar Bind Variables na execução dos comandos em SQL
    /// </summary>
    public class DatabaseVariable
    {
        /// <summary>
        /// Nome da variável que faz Bind na Database
        /// </summary>
        public string ParameterName { get; set; }
        /// <summary>
        /// Valor da variável que faz Bind na Database
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// Tipo da variável que faz Bind na Database
        /// </summary>
        public DbType DbType { get; set; }
    }
}
