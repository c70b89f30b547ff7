/*
 * Small replacement for Codaxy.WkHtmlToPdf, which no registry reachable here serves, with only the
 * members that MainGenPdfXslt calls. It runs Debian's wkhtmltopdf on the page and waits for it.
 */
using System;
using System.Diagnostics;

namespace Codaxy.WkHtmlToPdf
{
    public class PdfDocument
    {
        public string Url { get; set; }
    }

    public class PdfOutput
    {
        public string OutputFilePath { get; set; }
    }

    public static class PdfConvert
    {
        /// <summary>Converts the page at document.Url into output.OutputFilePath; a failed conversion throws.</summary>
        public static void ConvertHtmlToPdf(PdfDocument document, PdfOutput output, string ruc)
        {
            var start = new ProcessStartInfo("wkhtmltopdf", "-q \"" + document.Url + "\" \"" + output.OutputFilePath + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("wkhtmltopdf: " + errors);
                }
            }
        }
    }
}
