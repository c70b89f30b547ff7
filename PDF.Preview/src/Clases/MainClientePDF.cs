/*
 * Turns a document number into a rendered PDF and returns it as a Base64 string. Main validates
 * the number and takes its first dash-separated segment as the issuer key. From that key it builds
 * the per-issuer path set and reads KeyConfig.xml, whose FormatoPDF value picks the XSLT or RDLC
 * generator. The private fields res and FormatoPDF carry state between these steps. PathEmpresa
 * must be set before leeKeyConfig or any logging runs.
 */
using GeneratorPDF;
using PDF.Preview.Helpers;
using PDF.Preview.PDF_XSLT;
using System;
using System.IO;
using System.Xml;

namespace PDF.Preview.Clases
{
    public class MainClientePDF
    {
        #region "Privadas"
        private PDF.Preview.Helpers.RutaEmpresaGlobal _pathEmpresa;
        #endregion

        #region "Publicas"
        public PDF.Preview.Helpers.RutaEmpresaGlobal PathEmpresa
        {
            get { return _pathEmpresa; }
            set { _pathEmpresa = value; }
        }
        #endregion

        #region "Metodos"

        /// <summary>
        /// Example: "ABC-01-F001-7" splits into "ABC", "01", "F001" and "7". Only "ABC" is used
        /// here, as the folder key, while the full number names the files. The generator's return
        /// value is taken as a PDF file path, which is read and encoded.
        /// </summary>
        public string Main(string numcpe, string plantilla)
        {
            if (!EsNumCpeValido(numcpe))
            {
                throw new ArgumentException("Numero de comprobante no valido.", "numcpe");
            }
            string[] elementos = numcpe.Split('-');
            PathEmpresa = new RutaEmpresaGlobal(elementos[0]);
            CreateDirectory(PathEmpresa.PathPDF);
            // Runs after PathEmpresa exists because it reads the issuer's CONFIG path. A failure
            // leaves FormatoPDF empty.
            leeKeyConfig(numcpe);
            if (elementos[0] == "20604536261")
            {
                ObtenerHash(numcpe);
            }

            /**Logica para controlar el tamaño de las hojas*/
            if (elementos[0] == "20302241598" || elementos[0] == "20543725821")
            {
                if (plantilla == "Fact_20302241598" || plantilla == "Fact_Expo_20302241598" || plantilla == "NotC_20302241598" || plantilla == "NotC_Expo_20302241598"
                    || plantilla == "Fact_20543725821" || plantilla == "Fact_Expo_20543725821" || plantilla == "NotC_20543725821" || plantilla == "NotC_Expo_20543725821")
                {
                    // A count of 0 means the origin XML could not be read or had no NumLinea. More
                    // than 16 lines overrides KeyConfig: 17 lines with FormatoPDF "xslt" still
                    // goes to RDLC.
                    int CountedDetalles = GetLineasDetalle(numcpe);

                    if (CountedDetalles == 0)
                    {
                        return "No se obtuvo Linea de detalles";
                    }
                    if (CountedDetalles > 16)
                    {
                        FormatoPDF = "rdlc";  // Toda plantilla Formato RDLC, utilización generador pdf rdlc.
                    }
                }
            }

            if (FormatoPDF == "xslt")
            {
                if (plantilla.StartsWith("Ret_"))
                {
                    ConvertirPdf PdfGenRet = new ConvertirPdf();
                    res = PdfGenRet.ProcesarPdf(numcpe, plantilla);
                    PdfGenRet = null;
                }
                else
                {
                    MainGenPdfXslt ProcessPdf = new MainGenPdfXslt();
                    res = ProcessPdf.Main(numcpe, plantilla);
                }
            }

            if (FormatoPDF == "rdlc")
            {
                bool isTicket = false;

                // Ticket templates of one issuer use the XSLT generator even in RDLC mode.
                // isTicket stops ConvertirPdf from overwriting that result.
                if (plantilla.Contains("_T_") && elementos[0] == "20562621483")
                {
                    MainGenPdfXslt ProcessPdf = new MainGenPdfXslt();
                    res = ProcessPdf.Main(numcpe, plantilla);
                    isTicket = true;
                }

                if (!isTicket)
                {
                    ConvertirPdf PdfGen = new ConvertirPdf();
                    res = PdfGen.ProcesarPdf(numcpe, plantilla);
                    PdfGen = null;
                }
            }

            res = Convert.ToBase64String(File.ReadAllBytes(res));

            return res;
        }

        private void CreateDirectory(string ruta)
        {
            if (!Directory.Exists(ruta))
            {
                Directory.CreateDirectory(ruta);
            }
        }

        /// <summary>
        /// Rejects null, empty, any character invalid in file names, and a first segment of "." or
        /// "..", because the number is concatenated straight into paths.
        /// </summary>
        private static bool EsNumCpeValido(string numcpe)
        {
            if (string.IsNullOrEmpty(numcpe) || numcpe.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            string ruc = numcpe.Split('-')[0];
            return ruc != "." && ruc != "..";
        }
        #endregion
        #region "Funciones"

        /// <summary>
        /// res holds first the generator's PDF path and then the Base64 text. FormatoPDF comes from
        /// leeKeyConfig and may be overridden by the line count.
        /// </summary>
        private string res = "";
        private string FormatoPDF = "";
        private string CorreoBool = "";

        /// <summary>
        /// Text before the first underscore names the log file: "ABC-01-F001-7_Fallo" appends
        /// "timestamp|Fallo" and a separator line to log_ABC-01-F001-7.txt, in ISO-8859-1.
        /// </summary>
        private void txtLog(string men)
        {
            string[] parms = men.Split(new[] { '_' }, 2);
            CreateDirectory(PathEmpresa.LOGEmpresa);
            string FechaHora = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
            using (StreamWriter sw = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + parms[0] + ".txt", true, System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                sw.WriteLine(FechaHora + "|" + parms[1]);
                sw.WriteLine("------------------------------------------------------------");
                sw.Close();
            }
        }

        private void leeKeyConfig(string numcpe)
        {
            CorreoBool = "";
            FormatoPDF = "";
            try
            {
                XmlDocument config = new XmlDocument();
                config.Load(PathEmpresa.CONFIG);
                XmlNodeList nodes = config.SelectNodes("/mainConfig");

                foreach (XmlNode node in nodes)
                {
                    CorreoBool = node.SelectSingleNode("CorreoBool").InnerText;
                    FormatoPDF = node.SelectSingleNode("FormatoPDF").InnerText;
                }
            }
            catch (Exception ex)
            {
                txtLog(numcpe + "_Error leeKeyConfig-MainClientePDF : " + ex.Message);
            }

        }

        private int GetLineasDetalle(string numcpe)
        {
            int numcountdetalle = 0;
            try
            {
                string XMLORIGEN = PathEmpresa.ORIGEN + numcpe + "_or.xml";
                XmlDocument config = new XmlDocument();
                config.Load(XMLORIGEN);
                XmlNodeList nodes = config.SelectNodes("//ADICIONAL");

                // With several ADICIONAL nodes, the last NumLinea wins. Missing or non-numeric
                // text throws and is logged, giving 0.
                foreach (XmlNode node in nodes)
                {
                    numcountdetalle = Convert.ToInt32(node.SelectSingleNode("NumLinea").InnerText);
                }

                return numcountdetalle;
            }
            catch (Exception ex)
            {
                txtLog(numcpe + "_Error Obtener numero de detalles : " + ex.Message);
                return 0;
            }
        }

        private void ObtenerHash(string numcpe)
        {
            string codehash = string.Empty;
            try
            {
                codehash = GetHash(numcpe);
                CreateDirectory(PathEmpresa.HASH);
                System.IO.File.WriteAllText(PathEmpresa.HASH + numcpe + "_HASH.txt", codehash);
            }
            catch (Exception ex)
            {
                txtLog(numcpe + "_Error ObtenerHash-MainClientePDF : " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the value of the node read right after the first node named DigestValue, which
        /// for a simple element is its text. Returns an empty string when the file is absent, no
        /// such node exists or reading fails.
        /// </summary>
        private string GetHash(string numcpe)
        {
            string codehash = string.Empty;
            int Flag = 0;
            try
            {
                if (File.Exists(PathEmpresa.ENVIOS + numcpe + ".xml"))
                {
                    using (XmlReader r = XmlReader.Create(PathEmpresa.ENVIOS + numcpe + ".xml"))
                    {
                        while (r.Read())
                        {
                            if (Flag == 1)
                            {
                                return codehash = r.Value;
                            }
                            if (r.Name == "DigestValue")
                            {

                                Flag = 1;
                            }
                        }
                    }
                }
                return codehash;
            }
            catch (Exception)
            {
                return "";
            }
        }

        #endregion

    }
}
