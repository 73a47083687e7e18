/*
 * Starts the Windows Forms application with MainFormFase2 as its main window.
 */
using System;
using System.Windows.Forms;

namespace SYSATRO.AdfsGroupClaimImport
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms requires the UI thread to run in a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainFormFase2());
        }
    }
}
