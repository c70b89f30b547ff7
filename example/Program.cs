/*
 * How a caller uses the libraries: reads a receipt XML file, asks MainPreviewPDF for its PDF and
 * writes the PDF as <numcpe>.pdf in the working directory.
 * Usage: Example.exe <receipt.xml> <numcpe> [template]
 */
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string xml = File.ReadAllText(args[0]);
            string numcpe = args[1];
            string plantilla = args.Length > 2 ? args[2] : "Fact_A4";

            string base64 = new PDF.Preview.Clases.MainPreviewPDF().Main(xml, numcpe, plantilla);
            if (string.IsNullOrEmpty(base64))
            {
                Console.WriteLine("No PDF came back for " + numcpe + "; see its log under LOG/TEMP.");
                return 1;
            }
            string path = numcpe + ".pdf";
            File.WriteAllBytes(path, Convert.FromBase64String(base64));
            Console.WriteLine(path);
            return 0;
        }
    }
}
