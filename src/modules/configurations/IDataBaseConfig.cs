using domain;

namespace configurations
{
    /// <summary>
    /// Configuração da Database entregue pelo chamador
    /// </summary>
    public interface IDataBaseConfig
    {
        /// <summary>
        /// Tipo da Database
        /// </summary>
        EnumDataBase DataBaseType { get; }

        /// <summary>
        /// String de conexão da Database
        /// </summary>
        string ConnectionString { get; }
    }
}
