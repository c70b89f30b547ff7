/*
 * The tests' working tree: a copy of sample/ in a new temporary folder, which becomes the working
 * directory, so that the relative paths of sample/ConfigGlobal.xml (the App.config setting) point
 * into the copy. Receipts of other kinds and companies of other RUCs are made here from the sample.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDF.Tests
{
    public static class Work
    {
        public const string Ruc = "20123456789";

        /// <summary>An XSLT that starts the HTML and then ends the transform with an error.</summary>
        public const string Refusing = "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\">"
            + "<html><xsl:message terminate=\"yes\">Comprobante sin datos</xsl:message></html></xsl:template></xsl:stylesheet>";
        public static readonly string Sample;

        static Work()
        {
            string folder = Path.GetDirectoryName(new Uri(typeof(Work).Assembly.CodeBase).LocalPath);
            while (!File.Exists(Path.Combine(folder, "sample", "ConfigGlobal.xml")))
            {
                folder = Path.GetDirectoryName(folder);
            }
            string work = Path.Combine(Path.GetTempPath(), "pdf-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            Run("cp", "-r \"" + Path.Combine(folder, "sample") + "\" \"" + work + "\"");
            Directory.SetCurrentDirectory(work);
            Sample = File.ReadAllText("sample/" + Ruc + "-01-F001-00000001.xml");
        }

        /// <summary>The company folder of ruc, copied from the sample company the first time.</summary>
        public static string Company(string ruc)
        {
            string root = "sample/EMPRESAS/" + ruc + "/";
            if (!Directory.Exists(root))
            {
                Run("cp", "-r sample/EMPRESAS/" + Ruc + " " + root);
                Run("cp", "-r sample/PDF/" + Ruc + " sample/PDF/" + ruc);
            }
            return root;
        }

        /// <summary>The sample factura as the receipt numcpe ("ruc-tipo-serie-numero"), with extra
        /// elements appended to the root.</summary>
        public static string Receipt(string numcpe, string extra = "")
        {
            string[] parts = numcpe.Split('-');
            return Sample.Replace(Ruc, parts[0])
                .Replace("<TipoCE>01</TipoCE>", "<TipoCE>" + parts[1] + "</TipoCE>")
                .Replace("F001-00000001", parts[2] + "-" + parts[3])
                .Replace("</Invoice>", extra + "</Invoice>");
        }

        /// <summary>A comprobante de retención numcpe with one related document in dollars.</summary>
        public static string Retention(string numcpe)
        {
            string[] parts = numcpe.Split('-');
            return "<Retention><CABECERAEMISOR><EmiNumDocu>" + parts[0] + "</EmiNumDocu></CABECERAEMISOR>"
                + "<CABECERAPRINCIPAL><TipoCE>20</TipoCE><ID_CE>" + parts[2] + "-" + parts[3] + "</ID_CE><FEmision>2026-12-18</FEmision></CABECERAPRINCIPAL>"
                + "<CABECERARECEPTOR><RecTpoDoc>6</RecTpoDoc><RecNumDocu>20987654321</RecNumDocu><RecRznSoc>PROVEEDOR S.A.</RecRznSoc></CABECERARECEPTOR>"
                + "<DATOCE><TasaRet>3</TasaRet><ImpTotCE>30.00</ImpTotCE><ImpTot>970.00</ImpTot></DATOCE>"
                + "<ITEMS><ITEM><TpoDocRelac>01</TpoDocRelac><NumDocRelac>F001-00000050</NumDocRelac><FEmisDocRelac>2026-12-01</FEmisDocRelac>"
                + "<ITotDocRelac>1000.00</ITotDocRelac><MDocRelac>USD</MDocRelac><FecMovi>2026-12-18</FecMovi><NumMovi>1</NumMovi>"
                + "<ImpSOperMov>1000.00</ImpSOperMov><MonMovi>USD</MonMovi><ImpOper>30.00</ImpOper><MonImpOper>PEN</MonImpOper>"
                + "<FecOper>2026-12-18</FecOper><ImpTotOper>970.00</ImpTotOper><MonOper>PEN</MonOper><FactorTC>3.75</FactorTC>"
                + "<FechaTC>2026-12-18</FechaTC></ITEM></ITEMS></Retention>";
        }

        /// <summary>Stores xml as the source receipt that the jobs read, in the company of numcpe.</summary>
        public static void Origin(string numcpe, string xml)
        {
            File.WriteAllText(Company(numcpe.Split('-')[0]) + "ORIGEN/TEMP/" + numcpe + "_or.xml", xml);
        }

        public static void Formato(string ruc, string formato)
        {
            string path = Company(ruc) + "CONFIG/KeyConfig.xml";
            File.WriteAllText(path, File.ReadAllText(path).Replace(">xslt<", ">" + formato + "<").Replace(">rdlc<", ">" + formato + "<"));
        }

        public static string Log(string numcpe)
        {
            return File.ReadAllText(Company(numcpe.Split('-')[0]) + "LOG/TEMP/log_" + numcpe + ".txt", System.Text.Encoding.GetEncoding("ISO-8859-1"));
        }

        public static string PdfText(string path)
        {
            return Run("pdftotext", "\"" + path.Replace('\\', '/') + "\" -");
        }

        public static string PdfText(byte[] pdf)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf);
            return PdfText(path);
        }

        /// <summary>Runs job with the settings pointing at a script around Debian's wkhtmltopdf that
        /// exits with an error when no PDF was written (wkhtmltopdf itself exits with 0), then puts
        /// the settings back.</summary>
        public static string WithStrictConverter(Func<string> job)
        {
            string script = Path.GetFullPath("converter.sh");
            File.WriteAllText(script, "#!/bin/sh\n/usr/bin/wkhtmltopdf \"$@\" && test -f \"$2\"\n");
            Run("chmod", "+x " + script);
            string settings = File.ReadAllText("sample/ConfigGlobal.xml");
            File.WriteAllText("sample/ConfigGlobal.xml", Regex.Replace(settings, "<Convertidorpdf>.*</Convertidorpdf>", "<Convertidorpdf>" + script + "</Convertidorpdf>"));
            try
            {
                return job();
            }
            finally
            {
                File.WriteAllText("sample/ConfigGlobal.xml", settings);
            }
        }

        /// <summary>The files this process holds open, as ls -l lists /proc/PID/fd.</summary>
        public static string OpenFiles()
        {
            return Run("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd");
        }

        private static string Run(string program, string arguments)
        {
            var start = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }
    }
}
