// Stand-in for Windows' WMI service and the network adapters behind it, which these machines
// lack (and Mono's System.Management only throws NotImplementedException). It answers the few
// System.Management calls that NetworkCrashSimulator.Core makes, with the same signatures, and
// keeps the Win32_NetworkAdapterConfiguration instances in a plain text file: a block of
// Property=Value lines for each adapter (lists comma-separated, nothing after '=' for none),
// blocks apart by a blank line. The file is the one WMI_ADAPTERS_FILE names, else adapters.txt
// beside the program.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            this.queryString = queryString;
        }

        /// <summary>
        /// Reads the adapters file and returns the instances that the query selects.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match query = Regex.Match(queryString,
                @"^\s*SELECT\s+\*\s+FROM\s+Win32_NetworkAdapterConfiguration(?:\s+WHERE\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$",
                RegexOptions.IgnoreCase);
            if (!query.Success)
                throw new NotSupportedException("Query not supported by the WMI stand-in: " + queryString);

            List<ManagementObject> all = ManagementObject.ReadAll();
            if (!query.Groups[1].Success)
                return new ManagementObjectCollection(all);

            string property = query.Groups[1].Value;
            string value = Regex.Replace(query.Groups[2].Value, @"\\(.)", "$1");
            return new ManagementObjectCollection(all.Where(o => string.Equals(
                (string)o.properties[property], value, StringComparison.OrdinalIgnoreCase)).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private const string leasePrefix = "Released";
        private static readonly string[] leaseProperties = { "IPAddress", "IPSubnet", "DefaultIPGateway" };

        // Raw text of each property as the file holds it, in the file's order.
        internal readonly OrderedDictionary properties = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
        // Every instance read with this one, so that a change writes the whole file back.
        private List<ManagementObject> file;

        private static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("WMI_ADAPTERS_FILE")
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adapters.txt");
            }
        }

        internal static List<ManagementObject> ReadAll()
        {
            List<ManagementObject> all = new List<ManagementObject>();
            ManagementObject current = null;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int separator = line.IndexOf('=');
                if (separator < 0)
                {
                    current = null;
                    continue;
                }
                if (current == null)
                {
                    current = new ManagementObject { file = all };
                    all.Add(current);
                }
                current.properties[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return all;
        }

        private void WriteAll()
        {
            File.WriteAllText(FilePath, string.Join(Environment.NewLine, file.Select(o =>
                string.Concat(o.properties.Cast<DictionaryEntry>().Select(p => p.Key + "=" + p.Value + Environment.NewLine)))));
        }

        /// <summary>
        /// The property's value, typed as WMI gives it; null where the file has nothing.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                string text = (string)properties[propertyName];
                if (string.IsNullOrEmpty(text))
                    return null;
                switch (propertyName)
                {
                    case "IPEnabled":
                    case "DHCPEnabled":
                        return bool.Parse(text);
                    case "IPAddress":
                    case "IPSubnet":
                    case "DefaultIPGateway":
                        return text.Split(',');
                    case "GatewayCostMetric":
                        return text.Split(',').Select(metric => ushort.Parse(metric)).ToArray();
                    default:
                        return text;
                }
            }
        }

        /// <summary>
        /// Does to the adapter what the WMI method does, writes the file back and returns 0, WMI's
        /// result for success.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "EnableStatic":
                    properties["IPAddress"] = Join(args[0]);
                    properties["IPSubnet"] = Join(args[1]);
                    properties["DHCPEnabled"] = "False";
                    break;
                case "SetGateways":
                    properties["DefaultIPGateway"] = Join(args[0]);
                    properties["GatewayCostMetric"] = Join(args[1]);
                    break;
                case "ReleaseDHCPLease":
                    // A lease released twice stays the one released first.
                    foreach (string lease in leaseProperties)
                        if (!properties.Contains(leasePrefix + lease))
                            properties[leasePrefix + lease] = properties[lease];
                    properties["IPAddress"] = "0.0.0.0";
                    properties["IPSubnet"] = "0.0.0.0";
                    properties["DefaultIPGateway"] = string.Empty;
                    break;
                case "RenewDHCPLease":
                    foreach (string lease in leaseProperties)
                    {
                        if (properties.Contains(leasePrefix + lease))
                        {
                            properties[lease] = properties[leasePrefix + lease];
                            properties.Remove(leasePrefix + lease);
                        }
                    }
                    break;
                default:
                    throw new NotSupportedException("Method not supported by the WMI stand-in: " + methodName);
            }
            WriteAll();
            return 0u;
        }

        private static string Join(object values)
        {
            return values == null ? string.Empty : string.Join(",", ((IEnumerable)values).Cast<object>());
        }
    }
}
