using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace NetworkCrashSimulator.Core
{
    public class Actions
    {
        #region Constants

        private const string saveFileName = "AdapterConfig.ncs";

        #endregion

        #region General

        /// <summary>
        /// Mostra uma mensagem no console, adicionando a data e a hora na frente
        /// </summary>
        /// <param name="message">Mensagem a ser exibida</param>
        internal static void GenerateConsoleLine(string message)
        {
            GenerateConsoleLine(message, true);
        }

        /// <summary>
        /// Mostra uma mensagem no console, adicionando a data e a hora na frente se o parametro for verdadeiro
        /// </summary>
        /// <param name="message">Mensagem a ser exibida</param>
        /// <param name="addDateTime">Indica se a data e hora devem ser adicionadas na frente da mensagem exibida no console</param>
        internal static void GenerateConsoleLine(string message, bool addDateTime)
        {
            if (addDateTime)
                message = string.Format("[{0}] {1}", DateTime.Now.ToString(), message);

            Console.WriteLine(message);
        }        

        /// <summary>
        /// Escapa um valor para ser usado dentro de uma string WQL entre aspas simples
        /// </summary>
        /// <param name="value">Valor a ser escapado</param>
        private static string EscapeWqlString(string value)
        {
            // A null name is returned unchanged, and the concatenation at the call site then
            // produces Description = '' in the query.
            if (value == null)
                return value;

            // Backslashes are doubled first, and quotes are escaped after that. In the other order
            // the backslash added before each quote would be doubled again, turning \' into \\'
            // and ending the WQL string early. Example: O'Brien becomes O\'Brien.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        #endregion

        #region Crash

        /// <summary>
        /// Crasheia o adptador de rede. So faz o save da configuracao se nao existir uma anterior.
        /// </summary>
        /// <param name="adapterName">Nome do adaptador</param>
        public static ActionError CrashAdapter(string adapterName)
        {
            return CrashAdapter(adapterName, false);
        }

        /// <summary>
        /// Crasheia o adptador de rede
        /// </summary>
        /// <param name="adapterName">Nome do adaptador</param>
        /// <param name="forceSave">Indica se é pra fazer o save da configuracao mesmo se já existir uma anterior</param>
        public static ActionError CrashAdapter(string adapterName, bool forceSave)
        {
            ActionError error = ActionError.NoError;
            NetworkAdapterConfiguration.NetworkAdapterConfigurationCollection networkAdapters = NetworkAdapterConfiguration.GetInstances("Description = '" + EscapeWqlString(adapterName) + "'");

            // The Description must match exactly one adapter. If none or several match, nothing
            // changes and AdapterNotFound is returned. The loop is only a way to get the single
            // item from the collection.
            if (networkAdapters.Count == 1)
            {
                foreach (NetworkAdapterConfiguration Adapter in networkAdapters)
                {
                    error = CrashAdapter(Adapter, forceSave);
                }
            }
            else
            {
                error = ActionError.AdapterNotFound;
                GenerateConsoleLine("Network adapter not found.");
            }

            return error;
        }

        /// <summary>
        /// Crasheia o adaptador de rede
        /// </summary>
        /// <param name="networkAdapter">Adaptador para ser crasheado</param>
        /// <param name="forceSave">Indica se é pra fazer o save da configuracao mesmo se já existir uma anterior</param>
        private static ActionError CrashAdapter(NetworkAdapterConfiguration networkAdapter, bool forceSave)
        {
            ActionError error = ActionError.NoError;

            GenerateConsoleLine(string.Empty, false);
            GenerateConsoleLine("Trying to crash network adapter " + networkAdapter.Description + ".");

            try
            {
                // Se for dhcp, simplesmente solta o end
                if (networkAdapter.DHCPEnabled)
                {
                    // Releasing the lease leaves the adapter with no address. No file is written,
                    // and repair only renews the lease.
                    networkAdapter.ReleaseDHCPLease();
                }
                else
                {
                    // Se for pra forcar o save, ou se nao existir uma anterior, salva a configuracao atual
                    if (forceSave || !File.Exists(Environment.CurrentDirectory + @"\" + saveFileName))
                        error = SaveSettings(networkAdapter);

                    // Cria os arrays de ip, mascara de rede e gateway para crashear
                    string[] IPAddresses = new string[] { "169.254.0.10" };
                    string[] Subnets = new string[] { "255.255.0.0" };
                    string[] DefaultIPGateways = new string[] { "127.0.0.1" };
                    ushort[] GatewayCostMetrics = new ushort[] { 1 };

                    // Modifica a configuracao do adaptador de rede
                    networkAdapter.EnableStatic(IPAddresses, Subnets);
                    networkAdapter.SetGateways(DefaultIPGateways, GatewayCostMetrics);
                }

                GenerateConsoleLine("Network adapter crashed successfully.");
            }
            catch (Exception ex)
            {
                error = ActionError.UnableToCrash;
                GenerateConsoleLine("Problems crashing the network adapter: " + ex.Message);
            }

            return error;
        }

        #endregion

        #region Repair

        /// <summary>
        /// Repara o adptador de rede
        /// </summary>
        /// <param name="adapterName">Nome do adaptador</param>
        public static ActionError RepairAdapter(string adapterName)
        {
            ActionError error = ActionError.NoError;
            NetworkAdapterConfiguration.NetworkAdapterConfigurationCollection networkAdapters = NetworkAdapterConfiguration.GetInstances("Description = '" + EscapeWqlString(adapterName) + "'");

            if (networkAdapters.Count == 1)
            {
                foreach (NetworkAdapterConfiguration Adapter in networkAdapters)
                {
                    error = RepairAdapter(Adapter);
                }
            }
            else
            {
                error = ActionError.AdapterNotFound;
                GenerateConsoleLine("Network adapter not found.");
            }

            return error;
        }

        /// <summary>
        /// Repara o adaptador de rede
        /// </summary>
        /// <param name="networkAdapter">Adaptador para ser reparado</param>
        private static ActionError RepairAdapter(NetworkAdapterConfiguration networkAdapter)
        {
            ActionError error = ActionError.NoError;

            GenerateConsoleLine(string.Empty, false);
            GenerateConsoleLine("Trying to repair network adapter " + networkAdapter.Description + ".");

            try
            {
                // Se for dhcp, simplesmente renova o end
                if (networkAdapter.DHCPEnabled)
                {
                    // DHCPEnabled is read again at repair time, so an adapter made static by the
                    // crash goes down the static branch and is restored from the saved file.
                    networkAdapter.RenewDHCPLease();
                }
                else
                {
                    // Tenta carregar a configuracao do adaptador de rede
                    try
                    {
                        // Carrega a configuracao do adaptador de rede
                        SaveInformation saveInformation;
                        // The returned error is not checked here. If loading fails,
                        // saveInformation stays null and the next line throws; the inner catch
                        // reports it and returns UnableToRestore.
                        error = LoadSettings(out saveInformation);

                        // Modifica a configuracao do adaptador de rede
                        networkAdapter.EnableStatic(saveInformation.IPAddress, saveInformation.IPSubnet);
                        networkAdapter.SetGateways(saveInformation.DefaultIPGateway, saveInformation.GatewayCostMetric);
                    }
                    catch
                    {
                        GenerateConsoleLine("Unable to load the network adapter configurations.");
                        return ActionError.UnableToRestore;
                    }
                }

                GenerateConsoleLine("Network adapter repaired successfully.");
            }
            catch (Exception ex)
            {
                error = ActionError.UnableToRestore;
                GenerateConsoleLine("Problems repairing the network adapter: " + ex.Message);
            }

            return error;
        }

        #endregion

        #region List

        /// <summary>
        /// Lista os adaptadores de rede na console
        /// </summary>
        public static ActionError ListAdaptersConsole()
        {
            ActionError error = ActionError.NoError;
            try
            {
                NetworkAdapterConfiguration.NetworkAdapterConfigurationCollection networkAdapters = ListAdapters();

                // Se achou algum adaptador
                if (networkAdapters.Count > 0)
                {
                    GenerateConsoleLine(string.Empty, false);
                    GenerateConsoleLine("Listing available network adapters:", false);
                    GenerateConsoleLine(string.Empty, false);

                    // The numbering starts at 1 and is for display only; the other actions find
                    // adapters by Description, not by this number.
                    short adapterNumber = 1;
                    foreach (NetworkAdapterConfiguration Adapter in networkAdapters)
                    {
                        GenerateConsoleLine("   " + adapterNumber.ToString() + ". " + Adapter.Description, false);
                        adapterNumber += 1;
                    }
                }
                else
                {
                    GenerateConsoleLine("No network adapter available.");
                }
            }
            catch (Exception ex)
            {
                // A listing failure is reported with the UnableToRestore code, the same one repair
                // uses.
                error = ActionError.UnableToRestore;
                GenerateConsoleLine("Problems listing network adapters: " + ex.Message);
            }

            return error;
        }

        /// <summary>
        /// Lista os adaptadores de rede disponiveis
        /// </summary>
        public static NetworkAdapterConfiguration.NetworkAdapterConfigurationCollection ListAdapters()
        {
            return NetworkAdapterConfiguration.GetInstances();
        }

        #endregion

        #region Save/Load Settings

        /// <summary>
        /// Restringe os tipos aceitos ao desserializar o arquivo de configuracao
        /// </summary>
        private sealed class SaveInformationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(SaveInformation).FullName)
                    return typeof(SaveInformation);
                if (typeName == typeof(string[]).FullName)
                    return typeof(string[]);
                if (typeName == typeof(ushort[]).FullName)
                    return typeof(ushort[]);

                throw new SerializationException("Unexpected type in configuration file: " + typeName);
            }
        }

        /// <summary>
        /// Salva a configuracao do adaptador de rede
        /// </summary>
        /// <param name="networkAdapter">Adaptador de rede</param>
        private static ActionError SaveSettings(NetworkAdapterConfiguration networkAdapter)
        {
            try
            {
                // Salva as configuracoes
                SaveInformation information = new SaveInformation();
                information.IPAddress = networkAdapter.IPAddress;
                information.IPSubnet = networkAdapter.IPSubnet;
                information.DefaultIPGateway = networkAdapter.DefaultIPGateway;
                information.GatewayCostMetric = networkAdapter.GatewayCostMetric;

                // Serializa o objeto da configuracao para poder salvar depois
                // The file lives in the current working directory rather than the executable's
                // folder, so crash and repair must run from the same directory to find the same
                // file.
                string toFileName = Environment.CurrentDirectory + @"\" + saveFileName;

                // Only one configuration file exists; saving overwrites it, whichever adapter it
                // came from.
                if (File.Exists(toFileName))
                    File.Delete(toFileName);

                // If Serialize throws, the stream is not closed and the file may be left partly
                // written and locked until finalization.
                Stream stream = File.Open(toFileName, FileMode.Create);
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Serialize(stream, information);
                stream.Close();

                return ActionError.NoError;
            }
            catch
            {
                return ActionError.UnableToCreateConfigurationFile;
            }
        }

        /// <summary>
        /// Carrega as configuracoes da ultima instancia de configuracao salva desse adaptador de rede
        /// </summary>
        /// <param name="saveInformation">Configuracao carregada do adaptador de rede</param>
        private static ActionError LoadSettings(out SaveInformation saveInformation)
        {
            saveInformation = null;
            try
            {
                // Carrega as configuracoes salvas
                string fromFileName = Environment.CurrentDirectory + @"\" + saveFileName;
                // Any failure, not only a missing file, is reported as ConfigurationFileNotFound.
                using (Stream stream = File.Open(fromFileName, FileMode.Open))
                {
                    BinaryFormatter bFormatter = new BinaryFormatter();
                    // Only SaveInformation, string[] and ushort[] are accepted when reading the file;
                    // any other type name in the stream throws SerializationException, which the catch
                    // below turns into ConfigurationFileNotFound. Adding a field of another type to
                    // SaveInformation means adding that type here too, or every load will fail.
                    bFormatter.Binder = new SaveInformationBinder();
                    saveInformation = (SaveInformation)bFormatter.Deserialize(stream);
                }

                return ActionError.NoError;
            }
            catch
            {
                return ActionError.ConfigurationFileNotFound;
            }
        }

        #endregion

        #region Timed Crash

        public static void TimedCrash(string adapterName, int totalTime, int crashes, int timeToRecover, Func<bool> stopRequested = null)
        {
            ActionError error = ActionError.NoError;
            NetworkAdapterConfiguration.NetworkAdapterConfigurationCollection networkAdapters = NetworkAdapterConfiguration.GetInstances("Description = '" + EscapeWqlString(adapterName) + "'");

            if (networkAdapters.Count == 1)
            {
                foreach (NetworkAdapterConfiguration Adapter in networkAdapters)
                {
                    // Salva a configuracao inicial caso o adaptador nao seja dhcp
                    if (!Adapter.DHCPEnabled)
                        error = SaveSettings(Adapter);
                }
            }
            else
            {
                error = ActionError.AdapterNotFound;
                GenerateConsoleLine("Network adapter not found.");
            }

            // The timed run starts only when exactly one adapter matched and, for a static
            // adapter, its settings were saved.
            if (error == ActionError.NoError)
            {
                TimedCrash tcrash = new TimedCrash();
                tcrash.Execute(adapterName, totalTime, crashes, timeToRecover, stopRequested);
            }
        }

        #endregion
    }
}
