/*
 * xUnit tests that run the launcher's entry point in a fresh temporary game folder and drive its
 * windows from a WinForms timer. NewFolder builds and enters the folder; Run invokes the entry
 * point and records the type names of the forms open at each tick while it answers or closes them.
 * The tests check the start-up outcome with and without a missing file, that Play writes play.bat
 * and starts a dosbox found through PATH, and that a download served by a local HttpListener adds
 * only missing files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace SCILauncher
{
    public class ProgramTests
    {
        /// <summary>
        /// Goes four levels up from the test binaries to the stubs folder, which is used both on
        /// PATH and as the source of the served archive.
        /// </summary>
        static readonly string Stubs = AppDomain.CurrentDomain.BaseDirectory + "/../../../../stubs/";

        // Moves into a new game folder holding every file checked but the missing one.
        static string[] NewFolder(string missing)
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.GetTempPath() + Path.GetRandomFileName()).FullName;
            // Each file holds its own name, so a later check can tell an untouched file from an
            // extracted one.
            foreach (string file in new[] { "sierra.exe", "interp.err", "resource.cfg", "resource.000", "resource.map", "resource.sfx", "std.drv", "dosbox.exe", "dosbox.conf", "sdl.dll", "sdl_net.dll" }.Where(file => file != missing)) File.WriteAllText(file, file);
            // The listing lets a caller compare the folder before and after a run.
            return Directory.GetFiles(".");
        }

        // Runs Program.Main; a timer answers message boxes and clicks Play once or closes Form1.
        static string Run(DialogResult answer, bool play = false)
        {
            string seen = "";
            Timer timer = new Timer();
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    seen += form.GetType().Name + " ";
                    // Setting DialogResult on a modal form closes it with that answer.
                    if (form.Modal) form.DialogResult = answer;
                    else if (form is Form1 && play) { play = false; ((Button)form.Controls[0]).PerformClick(); }
                    else if (form is Form1) form.Close();
                }
            };
            timer.Start();
            // The timer ticks inside the launcher's message loop, and this call returns when that
            // loop ends.
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();
            return seen;
        }

        [Fact]
        public void StartUpChecks()
        {
            NewFolder(null);
            File.WriteAllText("play.bat", "edited");
            // In a complete folder, the first tick sees Form1 and closes it, giving "Form1 ", and
            // the existing play.bat keeps its contents.
            Assert.Equal("Form1 ", Run(DialogResult.None));
            Assert.Equal("edited", File.ReadAllText("play.bat"));

            NewFolder("resource.map");
            Assert.Equal("MessageBoxForm ", Run(DialogResult.Yes));
            NewFolder("sierra.exe");
            Assert.Equal("MessageBoxForm ", Run(DialogResult.No));
        }

        [Fact]
        public void PlayRunsWrittenPlayBat()
        {
            // The ':' separator puts the stubs folder first on PATH, so dosbox resolves there.
            Environment.SetEnvironmentVariable("PATH", Stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            NewFolder(null);
            Assert.Equal("Form1 ", Run(DialogResult.None, true));
            Assert.Equal("start dosbox sierra.exe -noconsole", File.ReadAllText("play.bat"));
            // Play runs play.bat in a separate process, so this polls up to 50 times at 100 ms,
            // about 5 seconds, for the log.
            for (int i = 0; i < 50 && !File.Exists("dosbox.log"); i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("sierra.exe -noconsole\n", File.ReadAllText("dosbox.log"));
        }

        [Fact]
        public void DownloadAddsOnlyWhatIsMissing()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:8123/");
            listener.Start();
            listener.GetContextAsync().ContinueWith(task => task.Result.Response.Close(File.ReadAllBytes(Stubs + "sci.zip"), true));
            NewFolder("sierra.exe");
            Run(DialogResult.Yes);
            listener.Stop();
            Assert.Equal("stand-in for sierra.exe\n", File.ReadAllText("sierra.exe"));
            // interp.err still holds what NewFolder wrote, so existing files are not overwritten.
            Assert.Equal("interp.err", File.ReadAllText("interp.err"));

            // The listener is stopped by now, so this download fails and the folder must match its
            // earlier listing.
            string[] before = NewFolder("sierra.exe");
            Run(DialogResult.Yes);
            Assert.Equal(before, Directory.GetFiles("."));
        }
    }
}
