using System;
using System.Windows.Forms;

namespace EvneRel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before the first window is created, or the second one throws.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Closing frmMenu ends the message loop, so the application exits.
            Application.Run(new frmMenu());
        }
    }
}
