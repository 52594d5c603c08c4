// An example that does the setup's part (Windows Installer is not here): it creates the custom action with the
// context the setup passes and runs Install or Uninstall on an install folder.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;

namespace InstallerExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.WriteLine("usage: InstallerExample install|uninstall <install folder>");
                return 1;
            }

            // The setup passes the install folder with a trailing separator, and the program's exe in it.
            string targetdir = Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var installer = new Installer.Installer1();
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetdir"] = targetdir;
            installer.Context.Parameters["assemblypath"] = Path.Combine(targetdir, "EvneRel.exe");

            if (args[0] == "install")
                installer.Install(new Hashtable());
            else
                installer.Uninstall(new Hashtable());
            return 0;
        }
    }
}
