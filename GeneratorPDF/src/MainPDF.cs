/*
 * Makes a PDF from a receipt XML by running an XSLT into an HTML page and passing that page to an
 * external converter program. Main builds the paths from the RUC, the first dash-separated part of
 * the document number. It calls GenerarPdfXSLT_A4 only when no template name is given and logs the
 * outcome. GenerarPdfXSLT_A4 reads "<numcpe>_or.xml", writes "<numcpe>.html", runs the converter
 * with the HTML and PDF paths as arguments, and then deletes both input files.
 */
using PDF.Preview.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace GeneratorPDF
{
    public class MainPDF
    {

        private Encoding ISO_8859_1 = Encoding.GetEncoding("ISO-8859-1");
        private RutaEmpresaGlobal _pathEmpresa;
        public RutaEmpresaGlobal PathEmpresa
        {
            get { return _pathEmpresa; }
            set { _pathEmpresa = value; }
        }

        private int contadorDALSALOR = 0;

        string dalsalorReplace = "";       

        /// <summary>
        /// Returns "0|&lt;message&gt;" when a PDF was made and "1|&lt;message&gt;" otherwise; with
        /// a non-empty template name, result stays false and the "1|" string is returned.
        /// </summary>
        public string Main(string numcpe, string plantilla = "")
        {
            bool result = false;
            var dataCPE = numcpe.Split('-');
            var ruc = dataCPE[0];
            PathEmpresa = new RutaEmpresaGlobal(ruc);

            if (string.IsNullOrEmpty(plantilla))
            {
                result = GenerarPdfXSLT_A4(numcpe, ruc);
            }


            if (result)
            {
                string name_impresion = "";
                if (!string.IsNullOrEmpty(plantilla))
                {
                    name_impresion = plantilla.Split('_')[1] == "T" ? "Ticket" : "A4";
                }
                else
                {
                    name_impresion = "A4";
                }
                txtLog(numcpe + "_Se creó documento PDF " + name_impresion + " " + numcpe);
                return "0|Se creó documento PDF " + name_impresion;
            }
            else
            {
                return "1|Error generación PDF";
            }
        }

        private bool GenerarPdfXSLT_A4(string numcpe, string Ruc = "")
        {
            string path_pdf = "";

            try
            {
                string Xml = "";
                // The PDF file is named after the full document number in the PathPDF folder.
                path_pdf = PathEmpresa.PathPDF + numcpe + ".pdf";

                using (StreamReader reader = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    Xml = reader.ReadToEnd();
                    reader.Close();
                }
                var docXML = new XmlDocument();
                docXML.LoadXml(Xml);

                var xslTransform = new System.Xml.Xsl.XslTransform();
                xslTransform.Load(PathEmpresa.Plantillaxslt);
                
                CreateDirectory(PathEmpresa.HTMLxslt);
                // The HTML is written as indented UTF-8 into a folder that is created first if it
                // does not exist.
                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", System.Text.Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;

                    xslTransform.Transform(docXML, null, writer);
                    writer.Close();
                }
                //Generamos el PDF
                // Both paths are quoted so that spaces in them survive as single arguments; the
                // method waits for the converter process to exit before it returns.
                var info = new ProcessStartInfo();
                info.UseShellExecute = false;
                info.FileName = PathEmpresa.Convertidorpdf;
                info.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html" + "\" \"" + path_pdf + "\"";

                using (Process process = Process.Start(info))
                {
                    process.WaitForExit();
                    // The converter also exits with an error when only a linked resource failed to
                    // load; the run failed only when it left no PDF.
                    if (process.ExitCode != 0 && !File.Exists(path_pdf))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + process.ExitCode);
                    }
                    process.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Errors append the message and the inner exception to log_<numcpe>.txt in UTF-8
                // and make the method return false.
                string fechaGlo = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter writer = new StreamWriter(PathEmpresa.LOGEmpresa + @"log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    writer.WriteLine(fechaGlo + "|GenerarPdfXSLT Error: " + ex.Message);
                    writer.WriteLine(fechaGlo + "|GenerarPdfXSLT Error InnerException: " + ex.InnerException?.ToString());
                    writer.Close();
                }
                return false;
            }
            finally
            {
                // Runs on success and on failure alike, so the source XML is removed even when no
                // PDF was made; File.Delete does nothing for a file that does not exist.
                var path_html = PathEmpresa.HTMLxslt + numcpe + ".html";
                var path_xml = PathEmpresa.ORIGEN + numcpe + "_or.xml";
                File.Delete(path_html);
                File.Delete(path_xml);
            }
        }

        private void CreateDirectory(string ruta)
        {

            if (!(Directory.Exists(ruta)))
            {
                Directory.CreateDirectory(ruta);
            }
        }

        //INCLUYE ESCRITURA DEL LOG
        private void txtLog(string men)
        {
            string fechaGlo = System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");

            var Men = men.Split('_');
       
            CreateDirectory(PathEmpresa.LOGEmpresa);
            using (StreamWriter writer = new StreamWriter(PathEmpresa.LOGEmpresa + @"log_" + Men[0] + ".txt", true, ISO_8859_1))
            {
                writer.WriteLine(fechaGlo + "|" + Men[1]);
                writer.WriteLine("------------------------------------------------------------");
                writer.Close();
            }

        }

    }
}
