// Stand-in helper, not part of Aspose: runs LibreOffice (soffice --headless --convert-to) for the
// stand-ins in this folder wherever a layout engine's work is needed. Each run gets a profile folder
// of its own, so runs may overlap.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Aspose
{
    internal static class Office
    {
        /// <summary>
        /// Converts data (a file's bytes with its extension, e.g. ".docx") to outPath with the
        /// LibreOffice format, e.g. "pdf" or "txt:Text (encoded):UTF8"; filter names the import filter.
        /// </summary>
        public static void Convert(byte[] data, string extension, string format, string outPath, string filter = null)
        {
            string work = Path.Combine(Path.GetTempPath(), "soffice-" + Guid.NewGuid().ToString("N"));
            string outDir = Path.Combine(work, "out");
            string input = Path.Combine(work, "input" + extension);
            Directory.CreateDirectory(work);
            try
            {
                File.WriteAllBytes(input, data);
                var arguments = new List<string> { "--headless", "-env:UserInstallation=" + new Uri(Path.Combine(work, "profile")).AbsoluteUri, "--convert-to", format, "--outdir", outDir, input };
                if (filter != null)
                {
                    arguments.Insert(2, "--infilter=" + filter);
                }
                ProcessStartInfo info = new ProcessStartInfo("soffice", arguments) { RedirectStandardOutput = true, RedirectStandardError = true };
                string log;
                using (Process process = Process.Start(info))
                {
                    var errors = process.StandardError.ReadToEndAsync();
                    log = process.StandardOutput.ReadToEnd() + errors.Result;
                    process.WaitForExit();
                }
                string produced = Path.Combine(outDir, "input." + format.Split(':')[0]);
                if (!File.Exists(produced))
                {
                    throw new InvalidOperationException("LibreOffice could not convert the file to " + format + ": " + log.Trim());
                }
                File.Move(produced, outPath, true);
            }
            finally
            {
                Directory.Delete(work, true);
            }
        }

        /// <summary>The converted file's bytes, for a stand-in that reads the result itself.</summary>
        public static byte[] ToBytes(byte[] data, string extension, string format)
        {
            string outPath = Path.Combine(Path.GetTempPath(), "soffice-" + Guid.NewGuid().ToString("N") + "." + format);
            try
            {
                Convert(data, extension, format, outPath);
                return File.ReadAllBytes(outPath);
            }
            finally
            {
                File.Delete(outPath);
            }
        }
    }

    /// <summary>Stand-in for the licence classes: no licence file is ever accepted.</summary>
    public abstract class StandInLicense
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException("This stand-in accepts no licence: " + licenseName);
        }
    }
}
