// Stand-in for WMI, Windows' management service: only the members that PCInfo uses. Instances
// come from the text file named by the environment variable WMI_DATA, one instance a line:
//   ClassName|Property=value|Property[]=a,b
// A property written with [] is a string array; the others are strings. Class and property
// names match without regard to case. Without such a file WMI is taken as not available, and
// every query throws.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// Runs "select * from Class [where Property = 'value']" over the instances of WMI_DATA.
    /// </summary>
    public class ManagementObjectSearcher
    {
        readonly string m_query;

        public ManagementObjectSearcher(string query)
        {
            m_query = query;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(m_query, @"^\s*select\s+\*\s+from\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new ArgumentException("Invalid query: " + m_query);
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (ManagementObject mo in WmiData.Instances(m.Groups[1].Value))
            {
                if (!m.Groups[2].Success || string.Equals(Convert.ToString(mo[m.Groups[2].Value]), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
                    found.Add(mo);
            }
            return new ManagementObjectCollection(found);
        }
    }

    /// <summary>
    /// A WMI class, whose instances are its lines in WMI_DATA.
    /// </summary>
    public class ManagementClass
    {
        readonly string m_className;

        public ManagementClass(string className)
        {
            m_className = className;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(WmiData.Instances(m_className));
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> m_objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }
    }

    /// <summary>
    /// One instance. Made from an object path such as win32_logicaldisk.deviceid="C:", it is
    /// filled by Get().
    /// </summary>
    public class ManagementObject
    {
        readonly string m_path;
        Dictionary<string, object> m_values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public ManagementObject(string path)
        {
            m_path = path;
        }

        internal ManagementObject(Dictionary<string, object> values)
        {
            m_values = values;
        }

        public void Get()
        {
            Match m = Regex.Match(m_path, @"^\s*(\w+)\.(\w+)\s*=\s*""([^""]*)""\s*$");
            if (!m.Success) throw new ArgumentException("Invalid object path: " + m_path);
            foreach (ManagementObject mo in WmiData.Instances(m.Groups[1].Value))
            {
                if (string.Equals(Convert.ToString(mo[m.Groups[2].Value]), m.Groups[3].Value, StringComparison.OrdinalIgnoreCase))
                {
                    m_values = mo.m_values;
                    return;
                }
            }
            throw new ArgumentException("Not found: " + m_path);
        }

        /// <summary>
        /// Null for a property the instance does not have.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                m_values.TryGetValue(propertyName, out value);
                return value;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            return this[propertyName];
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(this); }
        }
    }

    public class PropertyDataCollection
    {
        readonly ManagementObject m_owner;

        internal PropertyDataCollection(ManagementObject owner)
        {
            m_owner = owner;
        }

        public PropertyData this[string propertyName]
        {
            get { return new PropertyData(m_owner[propertyName]); }
        }
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    /// <summary>
    /// Reads the instances of a class from the file named by WMI_DATA.
    /// </summary>
    static class WmiData
    {
        internal static List<ManagementObject> Instances(string className)
        {
            List<ManagementObject> found = new List<ManagementObject>();
            string file = Environment.GetEnvironmentVariable("WMI_DATA");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new PlatformNotSupportedException("WMI is not available: WMI_DATA names no file");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('|');
                if (!string.Equals(parts[0].Trim(), className, StringComparison.OrdinalIgnoreCase)) continue;
                Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < parts.Length; i++)
                {
                    int eq = parts[i].IndexOf('=');
                    if (eq < 0) continue;
                    string name = parts[i].Substring(0, eq).Trim();
                    string value = parts[i].Substring(eq + 1);
                    if (name.EndsWith("[]"))
                        values[name.Substring(0, name.Length - 2)] = value.Split(',');
                    else
                        values[name] = value;
                }
                found.Add(new ManagementObject(values));
            }
            return found;
        }
    }
}
