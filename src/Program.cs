/*
 * Entry point: enables visual styles and runs the desktop form on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace rennevel
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new RenneVel());
        }
    }
}
