/*
 * Builds every file and folder path the PDF generator needs for one taxpayer id and document
 * number, all computed once in the constructor. It reads a global XML config file named in the app
 * settings to get the root folder, the PDF output folder and the dictionary path. It then builds
 * the remaining paths under that root and the ruc folder.
 */
using System.Configuration;
using System.Xml;

namespace GeneratorPDF.Helper
{
    public class RutaEmpresa
    {
        public string PathXml { get; set; }
        public string PathRdlcXml { get; set; }
        public string RdlcTemp { get; set; }
        public string PathPDF { get; set; }
        public string LogoEmpresa { get; set; }
        public string QR { get; set; }
        public string BarCode { get; set; }
        public string Diccionario { get; set; }
        public string LOGEmpresa { get; set; }
        public string footer_DALSALOR { get; set; }

        public RutaEmpresa(string ruc, string numcpe, string plantilla)
        {
            string globalConfigPath = ConfigurationManager.AppSettings["ConfigGlobal"];
            // This per-ruc setting is only a fallback root: the Raiz element replaces it whenever
            // the loaded document's root element is ConfigGlobal.
            string uRaiz = ConfigurationManager.AppSettings[ruc];

            XmlDocument doc = new XmlDocument();
            doc.Load(globalConfigPath);

            XmlNodeList rutaNodos = doc.SelectNodes("/ConfigGlobal");
            foreach (XmlNode nodo in rutaNodos)
            {
                uRaiz = nodo.SelectSingleNode("Raiz").InnerText;
                // Unlike the others, the PDF path uses the configured PathPDF folder rather than
                // the root; it stays null if no ConfigGlobal node matches.
                PathPDF = nodo.SelectSingleNode("PathPDF").InnerText + ruc + @"\" + numcpe + ".pdf";
                Diccionario = nodo.SelectSingleNode("diccionarioPDF").InnerText;
            }
             
            // Paths are joined by plain concatenation, so the root must end with a backslash; root
            // D:\R\, ruc 20100 and numcpe F001-1 give D:\R\20100\ORIGEN\TEMP\F001-1_or.xml.
            PathXml = uRaiz + ruc + @"\ORIGEN\TEMP\" + numcpe + "_or.xml";
            PathRdlcXml = uRaiz + ruc + @"\DOCUMENTO_CE\PLANTILLA\RDLC\" + plantilla + ".rdlc";
            RdlcTemp = uRaiz + ruc + @"\DOCUMENTO_CE\PLANTILLA\TEMP_RDLC\" + numcpe + ".rdlc";
            QR = uRaiz + ruc + @"\DOCUMENTO_CE\QR\" + numcpe + ".bmp";
            BarCode = uRaiz + ruc + @"\DOCUMENTO_CE\BARCODE\" + numcpe + ".bmp";
            LogoEmpresa = uRaiz + ruc + @"\DOCUMENTO_CE\LOGO\" + ruc+ ".bmp";
            // This and the footer path are folders ending in a separator, so callers can append
            // file names directly.
            LOGEmpresa = uRaiz + ruc + @"\LOG\TEMP\";

            footer_DALSALOR = uRaiz + ruc + @"\DOCUMENTO_CE\LOGO\";
        }
    }
}
