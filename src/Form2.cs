/*
 * Downloads a zip archive from the DownloadUrl app setting into a temporary file, showing progress
 * in a bar that fills the window. When the download ends, an error is shown in a message box;
 * otherwise each entry is extracted into the current directory. Either way the temporary file is
 * deleted and the window closes.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;

namespace SCILauncher
{
    public class Form2 : Form
    {
        public Form2()
        {
            ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };
            Controls.Add(progressBar);
            string archive = Path.GetTempFileName();
            WebClient client = new WebClient();
            client.DownloadProgressChanged += (sender, e) => progressBar.Value = e.ProgressPercentage;
            client.DownloadFileCompleted += (sender, e) =>
            {
                if (e.Error != null) MessageBox.Show(e.Error.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    using (ZipArchive zip = ZipFile.OpenRead(archive))
                    {
                        foreach (ZipArchiveEntry entry in zip.Entries)
                        {
                            // Files that already exist are skipped, so only missing files are
                            // added and existing ones keep their contents.
                            if (!File.Exists(entry.FullName)) entry.ExtractToFile(entry.FullName);
                        }
                    }
                    MessageBox.Show("Download complete. Please start the launcher again.", Application.ProductName);
                }
                File.Delete(archive);
                Close();
            };
            // The download starts only once the form is on screen, so progress events update a
            // visible bar.
            Shown += (sender, e) => client.DownloadFileAsync(new Uri(ConfigurationManager.AppSettings["DownloadUrl"]), archive);
        }
    }
}
