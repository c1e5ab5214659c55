// Stand-in for the framework's System.Management (WMI), which Mono does not implement: only the
// members this project calls, answering from this machine. Win32_ComputerSystem's Model comes from
// /sys/class/dmi/id/product_name, else /proc/device-tree/model (null where the machine tells none);
// Win32_OperatingSystem's Caption comes from PRETTY_NAME in /etc/os-release. It holds no WMI
// handles, so Dispose has nothing to release.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementScope
    {
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(className);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery query;

        /// <summary>
        /// The scope is ignored here, while the library class connects through it; every query is
        /// answered from this machine.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        /// <summary>
        /// The class queried is the name after FROM.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            // Only the class name after FROM is used, so a WHERE clause or property list changes
            // nothing here, whereas WMI filters instances and selects properties by them.
            string[] words = query.QueryString.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            if (from < 0 || from + 1 >= words.Length)
            {
                throw new ArgumentException("Invalid query");
            }
            return new ManagementObjectCollection(words[from + 1]);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The one instance of a class this machine can describe; another class throws.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects = new List<ManagementObject>();

        internal ManagementObjectCollection(string className)
        {
            var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (className.Equals("Win32_ComputerSystem", StringComparison.OrdinalIgnoreCase))
            {
                properties["Model"] = ReadFirst("/sys/class/dmi/id/product_name", "/proc/device-tree/model");
            }
            else if (className.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                properties["Caption"] = ReadOsRelease("PRETTY_NAME");
            }
            else
            {
                // An unknown class throws ArgumentException here; WMI reports it as a
                // ManagementException with the message Invalid class.
                throw new ArgumentException("Invalid class");
            }
            objects.Add(new ManagementObject(properties));
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose()
        {
        }

        private static string ReadFirst(params string[] files)
        {
            foreach (string file in files.Where(File.Exists))
            {
                string text = File.ReadAllText(file).Trim('\0', ' ', '\n', '\r', '\t');
                if (text.Length > 0)
                {
                    return text;
                }
            }
            return null;
        }

        private static string ReadOsRelease(string key)
        {
            if (!File.Exists("/etc/os-release"))
            {
                return null;
            }
            string line = File.ReadAllLines("/etc/os-release").FirstOrDefault(l => l.StartsWith(key + "="));
            return line == null ? null : line.Substring(key.Length + 1).Trim('"', '\'');
        }
    }

    public class ManagementObject : IDisposable
    {
        internal ManagementObject(IDictionary<string, object> properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        public PropertyDataCollection Properties { get; }

        public void Dispose()
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly IDictionary<string, object> properties;

        internal PropertyDataCollection(IDictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// A property the class doesn't have throws, as WMI does.
        /// </summary>
        public PropertyData this[string propertyName]
        {
            get
            {
                if (!properties.ContainsKey(propertyName))
                {
                    // The library throws ManagementException here, not ArgumentException.
                    throw new ArgumentException("Not found");
                }
                return new PropertyData(properties[propertyName]);
            }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
