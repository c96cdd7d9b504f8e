// Stand-in for seo.dll, the Server Extension Objects of IIS: the event manager with its source
// types, sources and bindings, kept in MetaBase.xml beside this assembly in place of the IIS
// metabase, and the creation of a binding's sink by its ProgID, in place of COM. The SEOLib
// coclasses (Interop.SEOLib) create these classes by name. Written from the calls of the registering code
// (the smtpreg.vbs way) and of stubs/SmtpService. Registering code walks it so:
//   IEventSourceTypes types = new CEventManager().SourceTypes;
//   object typeId = "{FB65C4DC-E468-11D1-AA67-00C04FA345F6}";   // the SMTP service
//   object sourceId = new CEventUtil().GetIndexedGUID("{1B3C0666-E470-11D1-AA67-00C04FA345F6}", 1);
//   IEventSource source = types.Item(ref typeId).Sources.Item(ref sourceId);   // virtual server 1
//   IEventBindings bindings = source.GetBindingManager().Bindings("{FF3CAA23-00B9-11D2-9DFB-00C04FA322BA}");  // OnArrival
//   IEventBinding binding = bindings.Add("");   // a new ID; Item(ref id) / Remove(ref id) by ID
//   binding.DisplayName = name; binding.SinkClass = progId; object rule = "RCPT TO=*";
//   binding.SourceProperties.Add("Rule", ref rule); binding.Enabled = true; binding.Save();
// foreach over types, their Sources and a source's bindings lists them. smtpsvc.exe /install (or
// its start) makes the SMTP source type and source.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SEOLib;

namespace SEO
{
    public class EventManager : IEventManager
    {
        public IEventSourceTypes SourceTypes
        {
            get { return new SourceTypes(new Database()); }
        }

        /// <summary>
        /// A new instance of the binding's sink class.
        /// </summary>
        public object CreateSink(IEventBinding pBinding, IEventDeliveryOptions pDeliveryOptions)
        {
            return Activator.CreateInstance(FindClass(pBinding.SinkClass));
        }

        /// <summary>
        /// The public class whose ProgId attribute, or else full name, is pProgId: in the assembly
        /// registered for it (its path in the value CodeBase of HKEY_CLASSES_ROOT\pProgId, as
        /// Installation.RegisterAssembly writes it) or in one already loaded.
        /// </summary>
        public static Type FindClass(string pProgId)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(pProgId))
            {
                if (key != null && key.GetValue("CodeBase") != null)
                {
                    Assembly.LoadFrom((string)key.GetValue("CodeBase"));
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (Type type in assembly.GetExportedTypes())
                {
                    var progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                    if (type.IsClass && (progId != null ? progId.Value : type.FullName) == pProgId)
                    {
                        return type;
                    }
                }
            }
            // REGDB_E_CLASSNOTREG
            throw new COMException("Class not registered: " + pProgId, unchecked((int)0x80040154));
        }
    }

    public class EventUtil : IEventUtil
    {
        /// <summary>
        /// strGuid with lValue added to its first 32 bits.
        /// </summary>
        public string GetIndexedGUID(string strGuid, int lValue)
        {
            byte[] bytes = new Guid(strGuid).ToByteArray();
            BitConverter.GetBytes(BitConverter.ToInt32(bytes, 0) + lValue).CopyTo(bytes, 0);
            return new Guid(bytes).ToString("B").ToUpperInvariant();
        }
    }
}
