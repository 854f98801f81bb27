namespace domain
{
    /// <summary>
    /// Tipos de Database suportados pela conexão
    /// </summary>
    public enum EnumDataBase
    {
        /// <summary>
        /// An undefined value gets the same prefix as Oracle
        /// </summary>
        Oracle,
        SqlServer,
        Firebird,
        SqLite
    }
}
