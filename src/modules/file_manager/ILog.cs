using System;

namespace file_manager
{
    /// <summary>
    /// Interface básica de log
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Registra um erro com a classe, o método e o código de saída
        /// </summary>
        void Error(string className, string methodName, int code, Exception ex);
    }
}
