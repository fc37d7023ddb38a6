/*
 * Starts the Windows Forms message loop on a single-threaded apartment thread with the Geo lookup
 * window as its main form, so the program runs until that window closes.
 */
using System;
using System.Windows.Forms;

namespace App.WinForm
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new BaseFrm.LookupForm());
        }
    }
}
