/*
 * Enables visual styles and runs a Starter form as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace Jewles
{
  internal class Program
  {
    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.Run(new Starter());
    }
  }
}
