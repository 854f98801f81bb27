namespace configurations
{
    /// <summary>
    /// Configurações da aplicação: prefixo das Bind Variables de cada Database
    /// </summary>
    public interface IAppSettings
    {
        string OraclePrefix { get; }
        string SqlServerPrefix { get; }
        string FirebirdPrefix { get; }
        string SqLitePrefix { get; }
    }
}
