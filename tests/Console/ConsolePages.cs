using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cysaren.ExchangeServerToolbox;

namespace Cysaren.Tests.Console
{
    /// <summary>
    /// Drives the snap-in's pages in this process as the console shows them: on a form, with the
    /// message boxes they open answered.
    /// </summary>
    static class ConsolePages
    {
        static readonly List<Form> m_Shown = new List<Form>();

        /// <summary>
        /// Closes the forms that Show opened and the admin dialog, as the console's end does; the
        /// closed pages stop following the settings' reloads.
        /// </summary>
        public static void CloseForms()
        {
            m_Shown.ForEach(form => form.Dispose());
            m_Shown.Clear();
            foreach (Delegate handler in SettingsLoadedHandlers())
                if ((handler.Target as Control)?.IsDisposed == true)
                    Settings.Default.SettingsLoaded -= (System.Configuration.SettingsLoadedEventHandler)handler;
            FieldInfo admin = typeof(Cysaren.ExchangeServerToolbox.Controls.AdminOpt).GetField("adminOpt", BindingFlags.NonPublic | BindingFlags.Static);
            ((Form)admin.GetValue(null))?.Dispose();
            admin.SetValue(null, null);
        }

        /// <summary>
        /// The handlers that follow the settings' reloads.
        /// </summary>
        public static Delegate[] SettingsLoadedHandlers()
        {
            Delegate loaded = (Delegate)typeof(System.Configuration.ApplicationSettingsBase).GetField("SettingsLoaded", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Settings.Default);
            return loaded == null ? new Delegate[0] : loaded.GetInvocationList();
        }

        /// <summary>
        /// Runs pAction on this thread and closes each dialog it opens; gives their texts (a message
        /// box's message, else the form's caption). A dialog that pAnswer handles (true) stays to it.
        /// </summary>
        public static List<string> Answering(Action pAction, Func<Form, bool> pAnswer = null)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 300;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && (pAnswer == null || !pAnswer(f))).ToArray())
                    {
                        FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        texts.Add(message != null ? (string)message.GetValue(form) : form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                pAction();
                Pump(1000);
            }
            return texts;
        }

        /// <summary>
        /// pControl on a shown form, as the console's view holds it.
        /// </summary>
        public static T Show<T>(T pControl) where T : Control
        {
            // The console's thread, where the log list hands its entries.
            return ThreadContext.Install(() =>
            {
                Form form = new Form();
                pControl.Dock = DockStyle.Fill;
                form.Controls.Add(pControl);
                m_Shown.Add(form);
                form.Show();
                Pump(200);
                return pControl;
            });
        }

        public static void Pump(int pMilliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(pMilliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The field pName of pObject (a page's control, as its designer named it).
        /// </summary>
        public static T Field<T>(object pObject, string pName)
        {
            return (T)pObject.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pObject);
        }

        /// <summary>
        /// A control of the file dialog that Mono shows.
        /// </summary>
        public static object DialogField(FileDialog pDialog, string pName)
        {
            return typeof(FileDialog).GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pDialog);
        }

        /// <summary>
        /// Calls the handler or method pName of pObject, as its event does.
        /// </summary>
        public static object Call(object pObject, string pName, params object[] pArguments)
        {
            for (Type type = pObject.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == pName && m.GetParameters().Length == pArguments.Length);
                if (method != null)
                    return method.Invoke(pObject, pArguments);
            }
            throw new MissingMethodException(pObject.GetType().Name, pName);
        }

        /// <summary>
        /// Ends the console's scope nodes made here: they stop following the settings' changes.
        /// </summary>
        public static void EndNodes()
        {
            typeof(Cysaren.ExchangeServerToolbox.Settings).GetField("SaveUndoEnableChanged", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Cysaren.ExchangeServerToolbox.Settings.Default, null);
        }

        /// <summary>
        /// The console's text pName in the snap-in's resources pClass.
        /// </summary>
        public static string Text(Assembly pAssembly, string pClass, string pName)
        {
            return new System.Resources.ResourceManager(pClass, pAssembly).GetString(pName);
        }
    }
}
