/*
 * Shows a window titled with the product name whose one Play button runs play.bat through cmd.exe
 * and then closes the window.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace SCILauncher
{
    public class Form1 : Form
    {
        public Form1()
        {
            Text = Application.ProductName;
            Button play = new Button { Text = "Play" };
            play.Click += (sender, e) =>
            {
                Process.Start("cmd.exe", "/c play.bat");
                Close();
            };
            Controls.Add(play);
        }
    }
}
