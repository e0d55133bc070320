// Stand-in for the CAD program's API (Bentley.ECObjects), which cannot be had here:
// an ECSchema read from its ECXML file, its classes, and instances holding a value a property.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Bentley.ECObjects.Instance;

namespace Bentley.ECObjects.Schema
{
    public interface IECSchema
    {
        IECClass GetClass(string name);
    }

    public interface IECClass : IEnumerable<IECProperty>
    {
        IECInstance CreateInstance();
    }

    public interface IECProperty
    {
        string Name { get; }
        string DisplayLabel { get; }
    }

    public class ECSchema : IECSchema
    {
        private readonly Dictionary<string, IECClass> classes = new Dictionary<string, IECClass>();
        public ECSchema(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement classElement in document.GetElementsByTagName("ECClass", "*"))
            {
                ECClass ecClass = new ECClass();
                foreach (XmlElement property in classElement.GetElementsByTagName("ECProperty", "*"))
                {
                    ecClass.Add(new ECProperty(property.GetAttribute("propertyName"), property.GetAttribute("displayLabel"), property.GetAttribute("typeName")));
                }
                classes[classElement.GetAttribute("typeName")] = ecClass;
            }
        }
        public IECClass GetClass(string name)
        {
            IECClass ecClass;
            classes.TryGetValue(name, out ecClass);
            return ecClass;
        }
    }

    public class ECClass : List<IECProperty>, IECClass
    {
        public IECInstance CreateInstance()
        {
            ECInstance instance = new ECInstance();
            foreach (ECProperty property in this)
            {
                instance.Add(property.Name, new ECPropertyValue(property.Type));
            }
            return instance;
        }
    }

    public class ECProperty : IECProperty
    {
        public ECProperty(string name, string displayLabel, string typeName)
        {
            Name = name;
            DisplayLabel = displayLabel;
            Type = typeName == "int" ? typeof(int) : typeName == "double" ? typeof(double) : typeof(string);
        }
        public string Name { get; private set; }
        public string DisplayLabel { get; private set; }
        public Type Type { get; private set; }
    }
}

namespace Bentley.ECObjects.Instance
{
    public interface IECInstance
    {
        ECPropertyValue GetPropertyValue(string name);
    }

    public class ECInstance : Dictionary<string, ECPropertyValue>, IECInstance
    {
        // null for a name that the instance's class does not have
        public ECPropertyValue GetPropertyValue(string name)
        {
            ECPropertyValue value;
            TryGetValue(name, out value);
            return value;
        }
    }

    // A property's value, kept as the property's type; unset, it is 0 or "".
    public class ECPropertyValue
    {
        private readonly Type type;
        private object data;
        public ECPropertyValue(Type type)
        {
            this.type = type;
            Set(type == typeof(string) ? "" : "0");
        }
        private void Set(object value)
        {
            data = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        public int IntValue
        {
            get { return Convert.ToInt32(data, CultureInfo.InvariantCulture); }
            set { Set(value); }
        }
        public double DoubleValue
        {
            get { return Convert.ToDouble(data, CultureInfo.InvariantCulture); }
            set { Set(value); }
        }
        public string StringValue
        {
            get { return Convert.ToString(data, CultureInfo.InvariantCulture); }
            set { Set(value); }
        }
    }
}
