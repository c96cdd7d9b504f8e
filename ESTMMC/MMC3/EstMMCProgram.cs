/*
 * Entry point of the snap-in executable: with an install or uninstall switch it registers or
 * removes the MMC snap-in for 32-bit and 64-bit MMC, and with no arguments it opens the saved
 * console file. One process has a single bitness, so Install and Uninstall handle their own
 * bitness in-process. They reach the other bitness through a 32-bit helper host called over WCF,
 * or by relaunching this executable with /64 /silent. The For32Bit and For64Bit methods guard on
 * the current bitness and share AddSnapIn or UninstSnapIn.
 */
using System;
using System.Reflection;
using System.Configuration.Install;
using System.Windows.Forms;
using Cysaren.ServiceModel;
using System.ServiceModel;
using Cysaren.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Cysaren.ExchangeServerToolbox.MMC3
{
    public class EstMMCProgram
    {
        private const string cExchangeServerToolboxMSC = "ExchangeServerToolbox.msc";

        /// <summary>
        /// Marks the main thread as a single-threaded COM apartment, which Windows Forms code
        /// requires.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            MainInternal(args);
        }

        private static void MainInternal(string[] args)
        {
            ESTCommonUtils.InitializeCysarenUtilsCore();

            // The switches come from CommandLineParser, while args is only tested for being empty
            // in the last branch. When neither switch is found and args is not empty, nothing
            // happens.
            if (Cysaren.Utils.CommandLineParser.IsInstallParam)
            {
                // The relaunch in Install and Uninstall always passes /silent, which skips
                // creating a console for the messages written below.
                if (!Cysaren.Utils.CommandLineParser.ContainsParam("/silent"))
                {
                    Cysaren.Utils.Installation.CreateConsoleForWindowsApplication();
                }

                // The /64 switch runs only the 64-bit step, and it is the switch the 32-bit branch
                // of Install or Uninstall adds when it relaunches this executable.
                if (Cysaren.Utils.CommandLineParser.ContainsParam("/64"))
                {
                    InstallFor64Bit();
                }
                else
                {
                    Install();
                }
            }
            else if (Cysaren.Utils.CommandLineParser.IsUninstallParam)
            {


                if (!Cysaren.Utils.CommandLineParser.ContainsParam("/silent"))
                {
                    Cysaren.Utils.Installation.CreateConsoleForWindowsApplication();
                }

                if (Cysaren.Utils.CommandLineParser.ContainsParam("/64"))
                {
                    UninstallFor64Bit();
                }
                else
                {
                    Uninstall();
                }
            }
            else if (args.Length == 0)
            {
                // The console file is looked up next to this executable, then one folder up. For
                // an exe in Tools\bin it tries Tools\bin\ExchangeServerToolbox.msc, then
                // Tools\ExchangeServerToolbox.msc. If neither exists, nothing is started and
                // nothing is printed.
                string dir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string file = System.IO.Path.Combine(dir, cExchangeServerToolboxMSC);
                if (System.IO.File.Exists(file))
                {
                    System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Starting: {0}", file));

                    Files.Exec("open", file);
                }
                else
                {

                    file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dir), cExchangeServerToolboxMSC);

                    if (System.IO.File.Exists(file))
                    {
                        System.Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Starting: {0}", file));

                        Files.Exec("open", file);
                    }
                }
            }
        }

        public static void Uninstall()
        {
            try
            {
                // Exchange 2003 gets only the 32-bit snap-in, while later versions get both
                // bitnesses whatever the bitness of this process.
                if (ExchangeServer.Version == ExchangeServerVersion.Exchange2003)
                {
                    UninstallFor32Bit();
                }
                else
                {
                    // In a 64-bit process the 64-bit part runs here and the 32-bit part runs in
                    // EST32BITHost.exe. Otherwise the 32-bit part runs here and a relaunch with
                    // /64 does the rest.
                    if (Processes.Is64BitProcess)
                    {
                        UninstallFor64Bit();

                        ESTCommonUtils.HostInstance.RemoteEndPointExe = System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, "EST32BITHost.exe");
                        ESTUtils.StartEST32BitHost();
                        try
                        {
                            // The helper is told the type and method by name, so renaming this
                            // class or UninstallFor32Bit breaks the call. Location is already an
                            // absolute path, so Path.Combine returns it unchanged.
                            ApplicationControl.InstanceWCF.InvokeMethod(
                                System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, Assembly.GetExecutingAssembly().Location),
                                typeof(EstMMCProgram).FullName,
                                "UninstallFor32Bit");
                        }
                        finally
                        {
                            // Helper host is shut down once the remote call returns or fails.
                            ApplicationControl.InstanceWCF.ShutdownApplication();
                        }
                    }
                    //no 64 bit process
                    else
                    {
                        //Exchange 64 bit and Host (UI) 32 bit
                        UninstallFor32Bit();
                        //Start this process again with the 64 bit switch
                        //switch to UnInstallFor64Bit()
                        Cysaren.IO.Files.Exec(Assembly.GetExecutingAssembly().Location, "/uninstall" + " /64 /silent");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are printed and the process waits for Enter so the message stays visible;
                // the exception is not rethrown, the program ends with exit code 1.
                System.Console.WriteLine(ex.ToString());
                Environment.ExitCode = 1;
                System.Console.ReadLine();
            }
        }

        /// <summary>
        /// From a 64-bit process it only prints a message and returns without an exception, so the
        /// exit code stays unchanged.
        /// </summary>
        public static void UninstallFor32Bit()
        {
            //must be a 32 bit process
            if (!Processes.Is64BitProcess)
            {
                System.Console.WriteLine("UnInstalling 32 bit MMC snap-in");
                UninstSnapIn();
            }
            else
            {
                System.Console.WriteLine("This is no 32 bit process");
            }
        }

        public static void UninstallFor64Bit()
        {
            //must be a 64 bit process
            if (Processes.Is64BitProcess)
            {
                System.Console.WriteLine("UnInstalling 64 bit MMC snap-in");
                UninstSnapIn();
            }
            else
            {
                System.Console.WriteLine("This is no 64 bit process");
            }
        }

        private static void UninstSnapIn()
        {//remove MMC
            //UnRegister with regasm
            try
            {
                // The installer tool runs with /u before COM unregistration, the reverse of the
                // order in AddSnapIn.
                ManagedInstallerClass.InstallHelper(new string[] { "/u", Assembly.GetExecutingAssembly().Location });

                RegistrationServices regAsm = new RegistrationServices();
                regAsm.UnregisterAssembly(Assembly.GetExecutingAssembly());
            }
            catch (NotImplementedException)
            {
                // Mono has neither the installer tool nor COM registration: the installer runs itself.
                new MMCSnapInInstaller().Uninstall(null);
            }
        }



        /// <summary>
        /// Mirrors Uninstall step for step, using InstallFor32Bit, InstallFor64Bit and the /install
        /// switch for the relaunch.
        /// </summary>
        public static void Install()
        {
            try
            {

                if (ExchangeServer.Version == ExchangeServerVersion.Exchange2003)
                {
                    InstallFor32Bit();
                }
                else
                {
                    if (Processes.Is64BitProcess)
                    {
                        // The 64-bit registration is finished before the helper starts, so if the
                        // helper call throws, the 64-bit snap-in stays installed and the catch
                        // below reports the error.
                        InstallFor64Bit();

                        ESTCommonUtils.HostInstance.RemoteEndPointExe = System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, "EST32BITHost.exe");
                        ESTUtils.StartEST32BitHost();
                        try
                        {
                            ApplicationControl.InstanceWCF.InvokeMethod(
                                System.IO.Path.Combine(ESTCommonUtils.AssemblyFolder, Assembly.GetExecutingAssembly().Location),
                                typeof(EstMMCProgram).FullName,
                                "InstallFor32Bit");
                        }
                        finally
                        {
                            ApplicationControl.InstanceWCF.ShutdownApplication();
                        }
                    }
                    //no 64 bit process
                    else
                    {
                        //Exchange 64 bit and Host (UI) 32 bit
                        InstallFor32Bit();
                        //Start this process again with the 64 bit switch
                        //switch to InstallFor64Bit()
                        Cysaren.IO.Files.Exec(Assembly.GetExecutingAssembly().Location, "/install" + " /64 /silent");
                    }
                }
            }
            catch (Exception ex)
            {
                // Handled as in Uninstall: the error is printed, the exit code becomes 1 and the
                // process waits for Enter.
                System.Console.WriteLine(ex.ToString());
                Environment.ExitCode = 1;
                System.Console.ReadLine();
            }
        }

        public static void InstallFor32Bit()
        {
            //must be a 32 bit process
            if (!Processes.Is64BitProcess)
            {
                System.Console.WriteLine("Installing for 32 bit MMC");
                AddSnapIn();
            }
            else
            {
                System.Console.WriteLine("This is no 32 bit process");
            }
        }

        public static void InstallFor64Bit()
        {
            //must be a 64 bit process
            if (Processes.Is64BitProcess)
            {
                System.Console.WriteLine("Installing for 64 bit MMC");
                AddSnapIn();
            }
            else
            {
                System.Console.WriteLine("This is no 64 bit process");
            }
        }

        private static void AddSnapIn()
        {
            try
            {
                //Register with regasm
                RegistrationServices regAsm = new RegistrationServices();
                // SetCodeBase records the assembly's file path in the COM registration, so COM can
                // load it from its folder.
                regAsm.RegisterAssembly(Assembly.GetExecutingAssembly(), AssemblyRegistrationFlags.SetCodeBase);

                // After COM registration, the installer tool runs the installer classes of this
                // assembly.
                ManagedInstallerClass.InstallHelper(new string[] { Assembly.GetExecutingAssembly().Location });
            }
            catch (NotImplementedException)
            {
                // Mono has neither COM registration nor the installer tool: the installer runs itself.
                new MMCSnapInInstaller().Install(new System.Collections.Hashtable());
            }
        }
    }
}
