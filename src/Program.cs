/*
 * Runs the IUW window on a single-threaded apartment thread.
 */
using System.Windows.Forms;

namespace IUW
{
    static class Program
    {
        [System.STAThread]
        static void Main()
        {
            Application.Run(new IUW());
        }
    }
}
