/*
 * Checks the current working directory for the interpreter, game data, driver and DOSBox files
 * before showing the launcher window. The checks run in a fixed order and stop at the first
 * missing file, which gets one dialog before Main returns. Missing interpreter, driver or DOSBox
 * files offer Form2 on Yes, while missing game data only tells the user and exits. When everything
 * is present, play.bat is created if absent and Form1 runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SCILauncher
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Keys are file names looked up relative to the working directory, and values fill the
            // description slot of the error message.
            Dictionary<string, string> requiredFiles = new Dictionary<string, string>
                {
                    { "sierra.exe", "main interpreter executable" },
                    { "interp.err", "interpreter support file" },
                    { "resource.cfg", "configuration file" }
                };
            Dictionary<string, string> gameFiles = new Dictionary<string, string>
                {
                    { "resource.000", "main game data file" },
                    { "resource.map", "main game data file" },
                    { "resource.sfx", "main game data file" }
                };
            string[] dosboxFiles = { "dosbox.exe", "dosbox.conf", "sdl.dll", "sdl_net.dll" };
            foreach (var requiredFile in requiredFiles)
            {
                if (!File.Exists(requiredFile.Key))
                {
                    // {1} is the description and {0} the file name, so a missing resource.cfg
                    // reads: The configuration file "resource.cfg" is missing.
                    if (MessageBox.Show(String.Format("The {1} \"{0}\" is missing. Would you like to try to download it now?", requiredFile.Key, requiredFile.Value), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                    else Application.Run(new Form2());
                    // Returning after Form2 closes means Form1 never opens in this run, so the
                    // checks repeat on the next launch.
                    return;
                }
            }
            foreach (var gameFile in gameFiles)
            {
                if (!File.Exists(gameFile.Key))
                {
                    // Game data has no download offer and only an OK button, so the launcher just
                    // exits.
                    MessageBox.Show(String.Format("The {1} \"{0}\" is missing. Please redownload the game you were meaning to run.", gameFile.Key, gameFile.Value), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // No specific driver name is required; any one file with a .drv extension passes.
            if (Directory.GetFiles(".", "*.drv").Length == 0)
            {
                // Any answer other than No (here only Yes) opens Form2.
                if (MessageBox.Show("The interpreter driver files are missing. Would you like to try to download them now?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.No) Application.Run(new Form2());
                return;
            }
            foreach (var dosboxFile in dosboxFiles)
            {
                if (!File.Exists(dosboxFile))
                {
                    if (MessageBox.Show("DOSBox or one of its files is missing. Would you like to try to download it now?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                    else Application.Run(new Form2());
                    return;
                }
            }
            if (!File.Exists("play.bat"))
            {
                // An existing play.bat is left as it is.
                File.WriteAllText("play.bat", "start dosbox sierra.exe -noconsole");
            }
            Application.Run(new Form1());
        }
    }
}
