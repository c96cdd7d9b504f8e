using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Cysaren.Utils
{
    /// <summary>
    /// Binds controls to the program's settings object and reaches members by name.
    /// </summary>
    public static class ReflectionUtils
    {
        private const BindingFlags cMemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The settings object whose properties AddDataBinding binds to; the program sets it at start.
        /// </summary>
        public static object Settings { get; set; }

        /// <summary>
        /// Binds pPropertyName of pControl to the setting pSettingName both ways; a change of the
        /// control goes to the setting at once.
        /// </summary>
        public static void AddDataBinding(this Control pControl, string pPropertyName, string pSettingName)
        {
            Binding binding = new Binding(pPropertyName, Settings, pSettingName, true, DataSourceUpdateMode.OnPropertyChanged);
            pControl.DataBindings.Add(binding);
            // A changed setting is read back into the control here, since Mono's binding does not
            // listen to PropertyChanged (an empty name, as on a reload, stands for every setting).
            INotifyPropertyChanged notifier = Settings as INotifyPropertyChanged;
            if (notifier != null)
                notifier.PropertyChanged += (sender, e) =>
                {
                    if (pControl.IsDisposed || !(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == pSettingName))
                        return;
                    if (pControl.InvokeRequired)
                        pControl.BeginInvoke(new MethodInvoker(binding.ReadValue));
                    else
                        binding.ReadValue();
                };
        }

        /// <summary>
        /// Sets the property or field pName of pObject to pValue (pIndex indexes a property), or
        /// calls the method pName with pIndex as its arguments. Private members of base types count.
        /// </summary>
        public static void SetOnObject(object pObject, string pName, object pValue, object[] pIndex)
        {
            object[] arguments = pIndex ?? new object[0];
            for (Type type = pObject.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(pName, cMemberFlags);
                if (property != null)
                {
                    property.SetValue(pObject, pValue, pIndex);
                    return;
                }
                FieldInfo field = type.GetField(pName, cMemberFlags);
                if (field != null)
                {
                    field.SetValue(pObject, pValue);
                    return;
                }
                MethodInfo method = type.GetMethod(pName, cMemberFlags, null, Type.GetTypeArray(arguments), null);
                if (method != null)
                {
                    method.Invoke(pObject, arguments);
                    return;
                }
            }
            throw new MissingMemberException(pObject.GetType().FullName, pName);
        }
    }
}
