namespace NetworkCrashSimulator.Core
{
    /// <summary>
    /// Resultado das acoes sobre o adaptador de rede
    /// </summary>
    public enum ActionError
    {
        NoError,
        AdapterNotFound,
        UnableToCrash,
        UnableToRestore,
        UnableToCreateConfigurationFile,
        ConfigurationFileNotFound
    }
}
