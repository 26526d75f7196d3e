/*
 * Starts the message loop with one main window, passing the first command-line argument, if any,
 * as the image to open.
 */
using System;
using System.Windows.Forms;

namespace PhotoVvd
{
    static class Program
    {
        // 引数に画像のパスがあれば、それを開いて始める
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MyForm(args.Length > 0 ? args[0] : null));
        }
    }
}
