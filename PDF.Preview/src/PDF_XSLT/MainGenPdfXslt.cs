/*
 * Turns an electronic document's source XML into a PDF file and returns that file's path. Main
 * checks the document number, splits it on '-' into issuer identifier, type code, series and
 * number, builds a RutaEmpresaGlobal for that issuer and chooses one generator from the template
 * name and the type code. Most generators read ORIGEN + numcpe + "_or.xml", draw a QR image from
 * ObtenerDataQR, run an XSLT into a temporary HTML file and convert that to PDF, either with an
 * external converter process or with PdfConvert. They delete their temporary files in finally and
 * report failure by logging it and returning false. The instance holds mutable state (PathEmpresa,
 * upsReplace, contadorUPS) that GeneraPDFUPS changes between generator calls, so PathEmpresa must
 * be set before any generator runs.
 */
using Codaxy.WkHtmlToPdf;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using PDF.Preview.Helpers;
using PDF.Preview.Models;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Zen.Barcode;

namespace PDF.Preview.PDF_XSLT
{
    /// <summary>
    /// Holds per-document state, so one instance should handle one document at a time; Main resets
    /// PathEmpresa on every call.
    /// </summary>
    public class MainGenPdfXslt
    {
        /// <summary>
        /// Folder set for the current issuer. Main replaces it on each call, and GeneraPDFUPS
        /// rewrites its PathPDF for a while so that it holds a full file name.
        /// </summary>
        RutaEmpresaGlobal _pathEmpresa;
        /// <summary>
        /// Encoding used only by txtLog. The generators' error logs use UTF-8, yet both append to
        /// the same log_&lt;numcpe&gt;.txt file.
        /// </summary>
        Encoding ISO_8859_1 = Encoding.GetEncoding("ISO-8859-1");

        public RutaEmpresaGlobal PathEmpresa
        {
            get
            {
                return _pathEmpresa;
            }

            set
            {
                _pathEmpresa = value;
            }
        }
        /// <summary>
        /// Text that replaces every "upsimagen" occurrence in the XML for issuer 20422096605.
        /// GeneraPDFUPS sets it before each pass. Any other caller sees the last value set, or an
        /// empty string on a new instance, which just removes the placeholder.
        /// </summary>
        private string upsReplace = "";
        /// <summary>
        /// Pass counter for GeneraPDFUPS. It runs from 0 to 3, one value per PDF copy.
        /// </summary>
        private int contadorUPS;
         /// <summary>
         /// Returns the path of the generated PDF, or the text "Error generación PDF" if validation
         /// or generation fails, so callers must tell a path from that text. Example: numcpe
         /// "111-01-F001-7" with a template whose second '_' segment is not "T" goes through the
         /// final else to GenerarPdfXSLT_A4 and returns PathPDF + "111-01-F001-7.pdf".
         /// </summary>
         public string Main(string numcpe, string plantilla)
        {
            bool resPDF = false;
            // numcpe is appended to several folder paths below, so any character that
            // Path.GetInvalidFileNameChars lists, separators included, is rejected before a file
            // is touched.
            if (!EsNombreArchivoValido(numcpe))
            {
                return "Error generación PDF";
            }
            // dataSplit[0] must be the issuer identifier and dataSplit[1] the type code. If numcpe
            // has no '-', the index 1 used in the else branch throws, and Main does not catch
            // that.
            string[] dataSplit = numcpe.Split('-');
            PathEmpresa = new RutaEmpresaGlobal(dataSplit[0]);

            // plantilla must contain at least one '_'. Its second segment equal to "T" selects a
            // ticket, and "Res" anywhere in the name selects the reduced ticket layout.
            string[] plantillaSplit = plantilla.Split('_');
            if (plantillaSplit[1] == "T")
            {
                if (plantilla.Contains("Res"))
                {
                    resPDF = GenerarPdfXSLT_Ticket_Res(numcpe, dataSplit[0]);
                }
                else
                {
                    resPDF = GenerarPdfXSLT_Ticket(numcpe, dataSplit[0]);
                }
            }
            else 
            {
                // Type codes 09 and 31 share the guide template. Issuer 20422096605 is sent
                // instead to GeneraPDFUPS, which itself calls the guide generator four times.
                if (dataSplit[1] == "09" || dataSplit[1] == "31")
                {
                    if (dataSplit[0] == "20422096605")
                    {
                        resPDF = GeneraPDFUPS(numcpe);
                    }
                    else
                    {
                        resPDF = GenerarPdfXSLT_A4GuiaRe(numcpe, dataSplit[0]);
                    }
                }
                else if (dataSplit[1] == "04")
                {
                    resPDF = GenerarPdfXSLT_A4LiCompra(numcpe, dataSplit[0]);
                }
                else if (numcpe.Contains("-BP-"))
                {
                    resPDF = GenerarPdfXSLT_A4BoletaPago(numcpe, dataSplit[0]);
                }
                else
                {
                    // Every other type for issuer 20422096605 also goes through GeneraPDFUPS,
                    // which picks GenerarPdfXSLT_A4 itself.
                    if (dataSplit[0] == "20422096605")
                    {
                        resPDF = GeneraPDFUPS(numcpe);
                    }
                    else
                    {
                        resPDF = GenerarPdfXSLT_A4(numcpe, dataSplit[0]);
                    }
                }
            }
            // Each returned path repeats the output name that the matching generator wrote. If a
            // generator's file name changes, the matching return here must change with it.
            if (resPDF)
            {
                if(plantillaSplit[1] == "T")
                {
                    if (plantilla.Contains("Res")) { 
                        txtLog(numcpe + "_Se creó documento PDF Ticket Res " + numcpe);
                        return PathEmpresa.PathPDF + numcpe + "_T_Res.pdf";
                    }
                    else
                    {
                        txtLog(numcpe + "_Se creó documento PDF Ticket " + numcpe);
                        // Issuer 20604536261 gets a ticket without the "_T" suffix, matching the
                        // name chosen in GenerarPdfXSLT_Ticket.
                        return PathEmpresa.PathPDF + numcpe + (dataSplit[0] == "20604536261" ? ".pdf" : "_T.pdf");
                    }
                }
                else 
                {
                    if (dataSplit[1] == "09" || dataSplit[1] == "31")
                    {
                        txtLog(numcpe + "_Se creó documento PDF A4 GR " + numcpe);
                        // For issuer 20422096605, GeneraPDFUPS has already put the folder back
                        // into PathPDF, so this is the path of the fourth, unsuffixed copy.
                        return PathEmpresa.PathPDF + numcpe + ".pdf";
                    }
                    else if (dataSplit[1] == "04")
                    {
                        txtLog(numcpe + "_Se creó documento PDF A4 LiCompra " + numcpe);
                        return PathEmpresa.PathPDF + numcpe + ".pdf";
                    }
                    else
                    {
                        txtLog(numcpe + "_Se creó documento PDF A4 " + numcpe);
                        return PathEmpresa.PathPDF + numcpe + ".pdf";
                    }
                }
            }
            else
            {
                return "Error generación PDF";
            }
        }
        
        /// <summary>
        /// Produces four copies of one document for issuer 20422096605, each with a different
        /// footer value: _Emisor, _Control, _Usuario and the plain name. It works by setting
        /// upsReplace and PathEmpresa.PathPDF before each generator call. It needs PathEmpresa
        /// already set, as Main does, and returns false on the first failed copy or on any
        /// exception.
        /// </summary>
        public bool GeneraPDFUPS(string numcpe)
        {
            bool resPDF = false;
            if (!EsNombreArchivoValido(numcpe))
            {
                return false;
            }
            try
            {
                string[] dataSplit = numcpe.Split('-');

                // Saves the folder and builds the plain file name. Example: folder "C:\pdf\" and
                // numcpe "X-01-F001-7" give pdfName "C:\pdf\X-01-F001-7.pdf", and pass 0 writes
                // "C:\pdf\X-01-F001-7_Emisor.pdf".
                string carpetaPDF = PathEmpresa.PathPDF;
                PathEmpresa.PathPDF = PathEmpresa.PathPDF + numcpe + ".pdf";
                string pdfName = PathEmpresa.PathPDF;
                contadorUPS = 0;
                // In each pass PathPDF holds a full file name. For this issuer the A4 and guide
                // generators use it as the output path as it is, instead of adding numcpe +
                // ".pdf".
                while (contadorUPS < 4)
                {
                    if (contadorUPS == 0)
                    {
                        upsReplace = "Footer_Emisor";
                        // Replace works on the whole path, so a ".pdf" text elsewhere in the
                        // folder name would also be changed.
                        PathEmpresa.PathPDF = pdfName.Replace(".pdf", "_Emisor.pdf");
                    }
                    if (contadorUPS == 1)
                    {
                        upsReplace = "Footer_Control";
                        PathEmpresa.PathPDF = pdfName.Replace(".pdf", "_Control.pdf");
                    }
                    if (contadorUPS == 2)
                    {
                        upsReplace = "Footer_Usuario";
                        PathEmpresa.PathPDF = pdfName.Replace(".pdf", "_Usuario.pdf");
                    }
                    if (contadorUPS == 3)
                    {
                        upsReplace = "Footer_Vacio";
                        // The last pass writes the plain name, which is the path Main returns.
                        PathEmpresa.PathPDF = pdfName;
                    }
                    if (dataSplit[1] == "09" || dataSplit[1] == "31")
                    {
                        resPDF = GenerarPdfXSLT_A4GuiaRe(numcpe, dataSplit[0]);
                    }
                    else
                    {
                        resPDF = GenerarPdfXSLT_A4(numcpe, dataSplit[0]);
                    }
                    // Stops at the first failed copy. Copies already written stay on disk and the
                    // later ones are not made.
                    if (!resPDF)
                    {
                        break;
                    }
                    contadorUPS++;
                }
                // Puts the folder back so Main's returned path and later calls build on the folder
                // again.
                PathEmpresa.PathPDF = carpetaPDF;
            }
            catch (Exception)
            {
                resPDF = false;
            }
            return resPDF;
        }

        /// <summary>
        /// A4 generator for invoices and other documents. Steps in order: QR PNG, XML text,
        /// optional placeholder swap, XSLT to HTML, dictionary replacements, external conversion.
        /// It needs PathEmpresa set, and for issuer 20422096605 it needs PathPDF to hold the full
        /// output file name.
        /// </summary>
        private bool GenerarPdfXSLT_A4(string numcpe, string Ruc)
        {
            string pdfName = "";
            try {


                string[] dataSplit = numcpe.Split('-');
                // For this issuer GeneraPDFUPS has already put the full target file name, with its
                // suffix, into PathPDF.
                if (dataSplit[0] == "20422096605")
                {
                    pdfName = PathEmpresa.PathPDF;
                }
                else
                {
                    pdfName = PathEmpresa.PathPDF + numcpe + ".pdf";
                }

                //CARPETA QR
                CreateDirectory(PathEmpresa.QRpng);
                //QR
                string data = ObtenerDataQR(numcpe);
                // The QR uses the highest error-correction level, 5-pixel modules and a two-module
                // quiet zone. The PNG is named after numcpe, and finally deletes it.
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + ".png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                // The XML is read as text, not loaded directly, so the string substitution below
                // can happen before parsing.
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }
                if (dataSplit[0] == "20422096605")
                {
                    // Done before LoadXml, so the replacement text must keep the XML well formed.
                    xmlData = xmlData.Replace("upsimagen", upsReplace);
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                // The template is loaded again on every call from Plantillaxslt.
                XslTransform xslt = new XslTransform();
                xslt.Load(PathEmpresa.Plantillaxslt);

                //CARPETA HTML
                CreateDirectory(PathEmpresa.HTMLxslt);

                // The transform output is written as indented UTF-8 HTML under HTMLxslt.
                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }
                // The dictionary replacements are applied to the HTML after the transform and
                // before conversion. If the dictionary file cannot be read, the exception reaches
                // the catch below and no PDF is made.
                ReplaceFormat(PathEmpresa.HTMLxslt + numcpe + ".html");

                //CONVERTIDOR HTML to PDF

                ProcessStartInfo start = new ProcessStartInfo();
                start.UseShellExecute = false;
                start.FileName = PathEmpresa.Convertidorpdf;
                // Both paths are quoted so that spaces in folder names survive. The first argument
                // is the HTML input and the second the PDF output.
                start.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html\" \"" + pdfName + "\"";
                using (Process p = Process.Start(start))
                {
                    p.WaitForExit();
                    // Fails only when the converter exits with a non-zero code and the PDF is also
                    // missing. A non-zero exit with an existing file counts as success.
                    if (p.ExitCode != 0 && !File.Exists(pdfName))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + p.ExitCode);
                    }
                    p.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures are appended to the document's own log with a 12-hour timestamp and
                // AM/PM.
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                // Runs on both success and failure. It removes the temporary HTML and QR image and
                // leaves only the PDF.
                string _path = PathEmpresa.HTMLxslt + numcpe + ".html";
                string _pathqr = PathEmpresa.QRpng + numcpe + ".png";

                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }

        //No se usa
        private bool GenerarPdfXSLT_A4_RETEN(string numcpe, string Ruc)
        {
            //em-numdoc.xml
            //em-numdoc.html
            //em-numdoc.pdf
            try
            {
                //QR
                string data = ObtenerDataQR(numcpe);
                // Same QR, XSLT and external-converter steps as GenerarPdfXSLT_A4, but without
                // directory creation, placeholder swap or dictionary replacements.
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + ".png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                xslt.Load(PathEmpresa.Plantillaxslt);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }

                //CONVERTIDOR HTML to PDF

                ProcessStartInfo start = new ProcessStartInfo();
                start.UseShellExecute = false;
                start.FileName = PathEmpresa.Convertidorpdf;
                // The output is always PathPDF + numcpe + ".pdf", with no issuer-specific naming.
                start.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html\" \"" + PathEmpresa.PathPDF + numcpe + ".pdf\"";
                using (Process p = Process.Start(start))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0 && !File.Exists(PathEmpresa.PathPDF + numcpe + ".pdf"))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + p.ExitCode);
                    }
                    p.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + ".html";
                string _pathqr = PathEmpresa.QRpng + numcpe + ".png";
                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }

        /// <summary>
        /// Ticket generator. It uses Plantillaxslt_Ticket and converts through PdfConvert instead
        /// of the external process. Temporary files carry a "_T" suffix so they do not clash with
        /// A4 files of the same numcpe.
        /// </summary>
        private bool GenerarPdfXSLT_Ticket(string numcpe, string Ruc)
        {
            try
            {
                //QR
                string[] dataSplit = numcpe.Split('-');
                string data = ObtenerDataQR(numcpe);
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + "_T.png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }
                string hash = string.Empty;
                // For issuer 20604536261 the contents of the _HASH.txt file are put into an empty
                // CASFIRMA element. The replacement only matches that exact empty-element text. A
                // missing or unreadable hash file is ignored, and the ticket is still generated
                // without it.
                if (dataSplit[0] == "20604536261") {
                    try{
                    hash = File.ReadAllText(PathEmpresa.HASH + numcpe + "_HASH.txt");
                    xmlData = xmlData.Replace("<CASFIRMA></CASFIRMA>",   "<CASFIRMA>"+hash+"</CASFIRMA>");
                    }catch(Exception)
                    {
                    }
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                // This template is separate from the A4 one.
                xslt.Load(PathEmpresa.Plantillaxslt_Ticket);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + "_T.html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }

                //convertir a PDF
                var myPdfPath = PathEmpresa.PathPDF + numcpe + "_T.pdf";
                if (dataSplit[0] == "20604536261")
                {
                    myPdfPath = PathEmpresa.PathPDF + numcpe + ".pdf";
                }
                // The issuer identifier is passed as a third argument to the conversion call.
                PdfConvert.ConvertHtmlToPdf(new PdfDocument
                {
                    Url = PathEmpresa.HTMLxslt + numcpe + "_T.html"
                }, new PdfOutput()
                {
                    OutputFilePath = myPdfPath
                },dataSplit[0]);
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + "_T.html";
                string _pathqr = PathEmpresa.QRpng + numcpe + "_T.png";
                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }

        /// <summary>
        /// Reduced-layout ticket. It runs the same steps as GenerarPdfXSLT_Ticket with
        /// Plantillaxslt_Ticket_Res and a "_T_Res" suffix on every temporary and output file, with
        /// no hash injection.
        /// </summary>
        private bool GenerarPdfXSLT_Ticket_Res(string numcpe, string Ruc)
        {
            try
            {
                //QR
                string[] dataSplit = numcpe.Split('-');
                string data = ObtenerDataQR(numcpe);
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + "_T_Res.png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                xslt.Load(PathEmpresa.Plantillaxslt_Ticket_Res);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + "_T_Res.html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }
                //convertir a PDF
                PdfConvert.ConvertHtmlToPdf(new PdfDocument
                {
                    Url = PathEmpresa.HTMLxslt + numcpe + "_T_Res.html"
                }, new PdfOutput()
                {
                    OutputFilePath = PathEmpresa.PathPDF + numcpe + "_T_Res.pdf"
                },dataSplit[0]);
                
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + "_T_Res.html";
                string _pathqr = PathEmpresa.QRpng + numcpe + "_T_Res.png";
                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }

        /// <summary>
        /// Generator for type codes 09 and 31. It adds a barcode image before the QR and uses
        /// PlantillaxsltGuiaRe. For issuer 20422096605 it takes its output path from PathPDF as set
        /// by GeneraPDFUPS.
        /// </summary>
        private bool GenerarPdfXSLT_A4GuiaRe(string numcpe, string Ruc)
        {
            string pdfName = "";
            try
            {
                // Writes the _BAR.png image only for two issuers; finally deletes that file
                // whether or not it was written.
                CodigoBarra(numcpe);
                string[] dataSplit = numcpe.Split('-');
                if (dataSplit[0] == "20422096605")
                {
                    pdfName = PathEmpresa.PathPDF;
                }
                else
                {
                    pdfName = PathEmpresa.PathPDF + numcpe + ".pdf";
                }

                //QR
                string data = ObtenerDataQR(numcpe);
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + ".png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }
                if (dataSplit[0] == "20422096605")
                {
                    // Same pre-parse placeholder swap as in GenerarPdfXSLT_A4, using the current
                    // upsReplace.
                    xmlData = xmlData.Replace("upsimagen", upsReplace);
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                // No ReplaceFormat step follows in this generator, unlike the A4 path.
                xslt.Load(PathEmpresa.PlantillaxsltGuiaRe);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }

                //CONVERTIDOR HTML to PDF

                ProcessStartInfo start = new ProcessStartInfo();
                start.UseShellExecute = false;
                start.FileName = PathEmpresa.Convertidorpdf;
                start.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html\" \"" + pdfName + "\"";
                using (Process p = Process.Start(start))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0 && !File.Exists(pdfName))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + p.ExitCode);
                    }
                    p.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT GuiaRE Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT GuiaRE Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + ".html";
                string _pathqr = PathEmpresa.QRpng + numcpe + ".png";
                // Three temporary files exist here (HTML, QR and barcode), and all three are
                // removed after the conversion or failure.
                string _pathbarcode = PathEmpresa.QRpng + numcpe + "_BAR.png";
                File.Delete(_path);
                File.Delete(_pathqr);
                File.Delete(_pathbarcode);
            }
        }
        /// <summary>
        /// Generator for type code 04. Its QR data comes from the retention and net-total branch of
        /// ObtenerDataQR, and it uses PlantillaxsltLiCompra.
        /// </summary>
        private bool GenerarPdfXSLT_A4LiCompra(string numcpe, string Ruc)
        {
            string pdfName = "";
            try
            {
                string[] dataSplit = numcpe.Split('-');
                if (dataSplit[0] == "20422096605")
                {
                    pdfName = PathEmpresa.PathPDF;
                }
                else
                {
                    pdfName = PathEmpresa.PathPDF + numcpe + ".pdf";
                }

                string data = ObtenerDataQR(numcpe);
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode = qrEncoder.Encode(data);
                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                using (var stream = new FileStream(PathEmpresa.QRpng + numcpe + ".png", FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Png, stream);
                //XSLT
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }
                if (dataSplit[0] == "20422096605")
                {
                    xmlData = xmlData.Replace("upsimagen", upsReplace);
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                xslt.Load(PathEmpresa.PlantillaxsltLiCompra);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }

                //CONVERTIDOR HTML to PDF

                ProcessStartInfo start = new ProcessStartInfo();
                start.UseShellExecute = false;
                start.FileName = PathEmpresa.Convertidorpdf;
                start.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html\" \"" + pdfName + "\"";
                using (Process p = Process.Start(start))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0 && !File.Exists(pdfName))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + p.ExitCode);
                    }
                    p.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT LiCompra Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT LiCompra Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + ".html";
                string _pathqr = PathEmpresa.QRpng + numcpe + ".png";
                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }
        /// <summary>
        /// Generator for names containing "-BP-". It draws no QR image and uses
        /// PlantillaxsltBoletaPago. The QR path deletion in finally only targets a name this method
        /// did not create.
        /// </summary>
        private bool GenerarPdfXSLT_A4BoletaPago(string numcpe, string Ruc)
        {
            string pdfName = "";
            try
            {
                string[] dataSplit = numcpe.Split('-');
                if (dataSplit[0] == "20422096605")
                {
                    pdfName = PathEmpresa.PathPDF;
                }
                else
                {
                    pdfName = PathEmpresa.PathPDF + numcpe + ".pdf";
                }
                string xmlData = "";
                using (StreamReader sr = new StreamReader(PathEmpresa.ORIGEN + numcpe + "_or.xml"))
                {
                    xmlData = sr.ReadToEnd();
                    sr.Close();
                }
                if (dataSplit[0] == "20422096605")
                {
                    xmlData = xmlData.Replace("upsimagen", upsReplace);
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(xmlData);

                XslTransform xslt = new XslTransform();
                xslt.Load(PathEmpresa.PlantillaxsltBoletaPago);

                using (XmlTextWriter writer = new XmlTextWriter(PathEmpresa.HTMLxslt + numcpe + ".html", Encoding.UTF8))
                {
                    writer.Formatting = System.Xml.Formatting.Indented;
                    xslt.Transform(xmldoc, null, writer);
                    writer.Close();
                }

                //CONVERTIDOR HTML to PDF

                ProcessStartInfo start = new ProcessStartInfo();
                start.UseShellExecute = false;
                start.FileName = PathEmpresa.Convertidorpdf;
                start.Arguments = "\"" + PathEmpresa.HTMLxslt + numcpe + ".html\" \"" + pdfName + "\"";
                using (Process p = Process.Start(start))
                {
                    p.WaitForExit();
                    if (p.ExitCode != 0 && !File.Exists(pdfName))
                    {
                        throw new Exception("El convertidor PDF terminó con código " + p.ExitCode);
                    }
                    p.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|GenerarPdfXSLT BoletaPago Error: " + ex.Message);
                    _log.WriteLine(_date + "|GenerarPdfXSLT BoletaPago Error InnerException: " + ex.InnerException);
                    _log.Close();
                }
                return false;
            }
            finally
            {
                string _path = PathEmpresa.HTMLxslt + numcpe + ".html";
                string _pathqr = PathEmpresa.QRpng + numcpe + ".png";
                File.Delete(_pathqr);
                File.Delete(_path);
            }
        }

        #region OTHER
        /// <summary>
        /// Builds the pipe-separated QR text from the parts of numcpe and from values in the source
        /// XML. The field layout depends on the type code. Example for type 01:
        /// "RUC|01|F001|7|IGV|Total|Date|RecType|RecDoc". Any failure is logged, and the text built
        /// so far (empty if none) is returned, which callers still encode.
        /// </summary>
        private string ObtenerDataQR(string numcpe)
        {
            string dataqr = "";
            Models.beDataQR _qr = new Models.beDataQR();
            string[] dataSplit = numcpe.Split('-');
            try
            {
                _qr.RucEmisor = dataSplit[0];
                _qr.DocTipo = dataSplit[1];
                _qr.DocSerie = dataSplit[2];
                // numcpe needs at least four '-' parts. Fewer parts throw here, and the catch
                // turns that into an empty result.
                _qr.DocCorrelativo = dataSplit[3];



                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(PathEmpresa.ORIGEN + numcpe + "_or.xml");
                // If several nodes match, the last one's values win. If none match, the field
                // keeps the value beDataQR gives it.
                XmlNodeList nodelist = xmldoc.SelectNodes("//" + "CABECERAPRINCIPAL");
                foreach (XmlNode node in nodelist)
                {
                    // A missing child element makes SelectSingleNode return null, so InnerText
                    // throws and the whole QR text is dropped by the catch.
                    _qr.FechaEmision = node.SelectSingleNode("FEmision").InnerText;
                }

                XmlNodeList nodelistCliente = xmldoc.SelectNodes("//" + "CABECERARECEPTOR");
                foreach (XmlNode node in nodelistCliente)
                {
                    _qr.ReceptorTipoDoc = node.SelectSingleNode("RecTpoDoc").InnerText;
                    _qr.ReceptorRuc = node.SelectSingleNode("RecNumDocu").InnerText;

                }
                if (_qr.DocTipo == "09" || _qr.DocTipo == "31")
                {
                    XmlNodeList TotalNodes = xmldoc.SelectNodes("//" + "DATOSENVIO");
                    foreach (XmlNode node in TotalNodes)
                    {
                        _qr.GRPesoBruto = node.SelectSingleNode("DePesoB").InnerText;
                        _qr.GRFecTraslado = node.SelectSingleNode("DeFecIniTrasla").InnerText;
                    }

                    // Guides add transfer date and gross weight after the receiver fields, with no
                    // amounts.
                    dataqr = _qr.RucEmisor + "|" + _qr.DocTipo + "|" + _qr.DocSerie + "|" + _qr.DocCorrelativo + "|" + _qr.FechaEmision + "|"
                       + _qr.ReceptorTipoDoc + "|" + _qr.ReceptorRuc + "|" + _qr.GRFecTraslado + "|" + _qr.GRPesoBruto;
                }
                else if (_qr.DocTipo == "04")
                {
                    XmlNodeList TotalNodes = xmldoc.SelectNodes("//" + "TOTAL");
                    foreach (XmlNode node in TotalNodes)
                    {
                        _qr.LCImporReten = node.SelectSingleNode("RIImporReten").InnerText;
                        _qr.LCImporTotNeto = node.SelectSingleNode("ImporTotNeto").InnerText;
                    }
                    // Type 04 puts the retention amount and net total before the issue date.
                    dataqr = _qr.RucEmisor + "|" + _qr.DocTipo + "|" + _qr.DocSerie + "|" + _qr.DocCorrelativo + "|" + _qr.LCImporReten + "|" + _qr.LCImporTotNeto + "|" + _qr.FechaEmision + "|"
                   + _qr.ReceptorTipoDoc + "|" + _qr.ReceptorRuc;
                }
                else
                {
                    XmlNodeList TotalNodes = xmldoc.SelectNodes("//" + "TOTAL");
                    foreach (XmlNode node in TotalNodes)
                    {
                        _qr.TotSumaIGV = node.SelectSingleNode("TotSumIGV").InnerText;
                        _qr.TotImporTotal = node.SelectSingleNode("TotImporTotal").InnerText;
                    }

                    // Every other type puts the IGV sum and grand total before the issue date.
                    dataqr = _qr.RucEmisor + "|" + _qr.DocTipo + "|" + _qr.DocSerie + "|" + _qr.DocCorrelativo + "|" + _qr.TotSumaIGV + "|" + _qr.TotImporTotal + "|" + _qr.FechaEmision + "|"
                   + _qr.ReceptorTipoDoc + "|" + _qr.ReceptorRuc;
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged here, without the inner exception.
                string _date = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + numcpe + ".txt", true, Encoding.UTF8))
                {
                    _log.WriteLine(_date + "|ObtenDataQR Error: " + ex.Message);
                    _log.Close();
                }
            }

            return dataqr;
        }
        /// <summary>
        /// For two issuers, draws a Code 128 barcode from the EXTRA entry whose ExID is "14" and
        /// saves it as numcpe + "_BAR.png" under QRpng. It returns true in every case that does not
        /// throw; exceptions go up to GenerarPdfXSLT_A4GuiaRe's catch.
        /// </summary>
        private bool CodigoBarra(string numcpe)
        {
            string[] dataSplit = numcpe.Split('-');
            if (dataSplit[0] == "20302241598" || dataSplit[0] == "20543725821")
            {

                Code128BarcodeDraw barcode = BarcodeDrawFactory.Code128WithChecksum;
                string data = "";
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(PathEmpresa.ORIGEN + numcpe + "_or.xml");
                XmlNodeList nodelist = xmldoc.SelectNodes("//EXTRAS/EXTRA");
                foreach (XmlNode node in nodelist)
                {
                    string id = node.SelectSingleNode("ExID").InnerText;
                    // If several EXTRA entries have ExID 14, the last one wins. With none, data
                    // stays empty.
                    if (id == "14")
                    {
                        data = node.SelectSingleNode("ExDato").InnerText;
                    }
                }
                // Draws a checksummed Code 128 image 40 units high and copies it into a Bitmap to
                // save it as PNG. Both objects are disposed by the using blocks.
                using (System.Drawing.Image drawn = barcode.Draw(data, 40))
                using (System.Drawing.Bitmap image1 = new System.Drawing.Bitmap(drawn))
                {
                    image1.Save(PathEmpresa.QRpng + numcpe + "_BAR.png", System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            return true;
        }
        /// <summary>
        /// Applies literal text replacements from the DICCIONARYHTML file to the HTML file in
        /// place. Each line is "old|new", and fields after the second are ignored. It does nothing
        /// if the HTML file is missing or the dictionary is empty.
        /// </summary>
        private void ReplaceFormat(string pathFile)
        {
            if (File.Exists(pathFile))
            {
                string StringFormat = File.ReadAllText(PathEmpresa.DICCIONARYHTML);
                if (!string.IsNullOrEmpty(StringFormat))
                {
                    string html = File.ReadAllText(pathFile);
                    string[] Listformat = StringFormat.Split('\n');
                    foreach (string item in Listformat)
                    {
                        string[] itemArray = item.Split('|');
                        // String.Replace throws on an empty search string, so lines with an empty
                        // key or without a '|' are skipped.
                        if (itemArray.Length < 2 || itemArray[0].Length == 0)
                        {
                            continue;
                        }
                        // Lines are applied top to bottom, so a later line also sees text produced
                        // by earlier ones. Example: lines "a|b" then "b|c" turn every "a" into
                        // "c".
                        html = html.Replace(itemArray[0], itemArray[1]);
                    }
                    // The result is written back over the same file in UTF-8.
                    File.WriteAllText(pathFile, html, Encoding.UTF8);
                }
            }

        }

        /// <summary>
        /// A null numcpe throws NullReferenceException here.
        /// </summary>
        private static bool EsNombreArchivoValido(string numcpe)
        {
            return numcpe.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Used before writing into the QR and HTML folders and the log folder.
        /// </summary>
        private void CreateDirectory(string ruta)
        {
            if (!Directory.Exists(ruta))
            {
                Directory.CreateDirectory(ruta);
            }
        }
        /// <summary>
        /// Appends a success line to log_&lt;key&gt;.txt, where key is the text before the first
        /// '_' in men. Only the text between the first and second '_' is written. Example:
        /// "X-01-F001-7_Se creó documento" writes "Se creó documento" to log_X-01-F001-7.txt.
        /// </summary>
        private void txtLog(string men)
        {
            string _date = DateTime.Now.ToString("dd /MM/yyyy hh:mm:ss tt");
            string[] menSplit = men.Split('_');
            CreateDirectory(PathEmpresa.LOGEmpresa);
            // The log folder is created first, because the StreamWriter does not create it.
            using (StreamWriter _log = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + menSplit[0] + ".txt", true, ISO_8859_1))
            {
                _log.WriteLine(_date + "|" + menSplit[1]);
                _log.WriteLine("------------------------------------------------------------");
                _log.Close();
            }
        }
        #endregion
    }
}
