// Stand-in for WMI (System.Management) off Windows, where the real package throws PlatformNotSupportedException.
// It holds only what AuthenticationApi calls and answers two classes from this machine:
// Win32_Processor's processorID (/etc/machine-id, else the machine name) and Win32_ComputerSystem's UserName.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal ManagementBaseObject(string name, object value)
        {
            Properties = new PropertyDataCollection();
            Properties.Add(name, new PropertyData(value));
        }

        public PropertyDataCollection Properties { get; }

        public object this[string propertyName] => Properties[propertyName].Value;
    }

    public class PropertyDataCollection : Dictionary<string, PropertyData>
    {
        internal PropertyDataCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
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

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementBaseObject> _objects = new List<ManagementBaseObject>();

        internal ManagementObjectCollection(string className)
        {
            switch (className.Trim().ToLowerInvariant())
            {
                case "win32_processor":
                    _objects.Add(new ManagementBaseObject("processorID", GetMachineId()));
                    break;
                case "win32_computersystem":
                    _objects.Add(new ManagementBaseObject("UserName",
                        Environment.UserDomainName + "\\" + Environment.UserName));
                    break;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        private static string GetMachineId()
        {
            const string machineIdFile = "/etc/machine-id";
            return File.Exists(machineIdFile) ? File.ReadAllText(machineIdFile).Trim() : Environment.MachineName;
        }
    }

    public class ManagementClass
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(_path);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            var from = _query.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            // Only the first word after FROM is read, so the selected properties and any WHERE
            // clause are ignored here, whereas WMI evaluates the whole WQL query.
            return new ManagementObjectCollection(_query.Substring(from + 6).Split(' ')[0]);
        }
    }
}
