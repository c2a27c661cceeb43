using System;

namespace NetworkCrashSimulator.Core
{
    /// <summary>
    /// Configuracao do adaptador de rede salva antes do crash, para o reparo
    /// </summary>
    [Serializable]
    public class SaveInformation
    {
        public string[] IPAddress { get; set; }
        public string[] IPSubnet { get; set; }
        public string[] DefaultIPGateway { get; set; }
        public ushort[] GatewayCostMetric { get; set; }
    }
}
