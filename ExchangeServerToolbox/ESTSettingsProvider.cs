using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// Keeps the product's settings in one file, Settings.SettingsFile, which the service, the
    /// snap-in, the agents and the installer all read: one element per setting with its serialized
    /// value.
    /// </summary>
    public class ESTSettingsProvider : SettingsProvider
    {
        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name ?? typeof(ESTSettingsProvider).Name, config);
        }

        /// <summary>
        /// The stored serialized value of each setting in the file.
        /// </summary>
        internal static XElement Read()
        {
            return File.Exists(Settings.SettingsFile) ? XElement.Load(Settings.SettingsFile) : new XElement("Settings");
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            XElement stored = Read();
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                SettingsPropertyValue value = new SettingsPropertyValue(property);
                XElement element = stored.Elements("Setting").FirstOrDefault(e => (string)e.Attribute("name") == property.Name);
                if (element != null)
                {
                    value.SerializedValue = element.Value;
                    value.IsDirty = false;
                }
                values.Add(value);
            }
            return values;
        }

        /// <summary>
        /// Writes the values into the file, keeping the stored values of other settings and of those
        /// not changed.
        /// </summary>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            XElement stored = Read();
            foreach (SettingsPropertyValue value in collection)
            {
                if (!value.IsDirty)
                    continue;
                stored.Elements("Setting").Where(e => (string)e.Attribute("name") == value.Name).Remove();
                stored.Add(new XElement("Setting", new XAttribute("name", value.Name), value.SerializedValue as string));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Settings.SettingsFile));
            stored.Save(Settings.SettingsFile);
        }
    }
}
