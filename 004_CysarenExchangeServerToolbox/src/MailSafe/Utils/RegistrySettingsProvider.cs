using System.Collections.Specialized;
using System.Configuration;
using Microsoft.Win32;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Utils
{
    /// <summary>
    /// Keeps settings as text values in the product's registry key, subkey MailSafe.
    /// </summary>
    public class RegistrySettingsProvider : SettingsProvider
    {
        public override string ApplicationName { get; set; }

        private static string KeyName
        {
            get { return ESTCommonUtils.GetSettingsRegKeyString() + "\\MailSafe"; }
        }

        public override void Initialize(string pName, NameValueCollection pConfig)
        {
            base.Initialize(pName ?? "RegistrySettingsProvider", pConfig);
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext pContext, SettingsPropertyCollection pProperties)
        {
            SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyName))
            {
                foreach (SettingsProperty property in pProperties)
                {
                    SettingsPropertyValue value = new SettingsPropertyValue(property);
                    object stored = key == null ? null : key.GetValue(property.Name);
                    value.SerializedValue = stored != null ? stored.ToString() : property.DefaultValue;
                    value.IsDirty = false;
                    values.Add(value);
                }
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext pContext, SettingsPropertyValueCollection pValues)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
            {
                foreach (SettingsPropertyValue value in pValues)
                    key.SetValue(value.Name, value.SerializedValue.ToString(), RegistryValueKind.String);
            }
        }
    }
}
