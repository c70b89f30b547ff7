/*
 * Builds the folder and file paths for one issuer key. The constructor reads the global config
 * file named by the ConfigGlobal app setting, taking shared template paths and the roots Raiz and
 * PathPDF from its root element. It then appends the key plus fixed subfolders to form per-issuer
 * paths. Every path is computed once, at construction.
 */
using System.Xml;
using System.Configuration;

namespace PDF.Preview.Helpers
{
    public class RutaEmpresaGlobal
    {

        //PROPIEDADES
        #region "PROPIEDADES"
        public string RaizEmpresa { get; set; }
        /// <summary>
        /// MainPreviewPDF writes the incoming XML here, and MainClientePDF reads detail line counts
        /// from it.
        /// </summary>
        public string ORIGEN { get; set; }

        public string PLANTILLA { get; set; }
        public string PLANTILLANOTA { get; set; }
        public string DICCIONARIO { get; set; }

        public string PLANTILLARETEN { get; set; }
        public string DICCIONARIORETEN { get; set; }
        public string LOGEmpresa { get; set; }
        public string UBLS { get; set; }
        public string HASH { get; set; }
        public string DICCIONARYHTML { get; set; }
        public string RutaCDR { get; set; }
        public string CONFIG { get; set; }
        public string ENVIOS { get; set; }
        public string DRAIZ { get; set; }

        public string CorreoOkHtml { get; set; }
        public string CorreoAnularHtml { get; set; }
        public string PathPDF { get; set; }

        public string PLANTILLAANULACION { get; set; }
        public string PLANTILLAANULACIONLINEA { get; set; }
        public string PLANTILLARESUMENBOLETA { get; set; }

        public string PLANTILLARESUMENLINEADOCU { get; set; }
        public string PLANTILLARESUMENLINEADOCUSinICBPER { get; set; }

        public string PLANTILLARESUMENOPERACION { get; set; }
        public string PLANTILLARESUMENNOTA { get; set; }

        public string PLANTILLARESUMENREVERSION { get; set; }
        public string PLANTILLARESUMENREVERSIONLINEA { get; set; }

        public string UrlLogo { get; set; }
        public string Convertidorpdf { get; set; }

        public string QRpng { get; set; }
        public string HTMLxslt { get; set; }
        public string Plantillaxslt { get; set; }

        public string Plantillaxslt_Ticket { get; set; }

        public string Plantillaxslt_Ticket_Res { get; set; }
        public string PlantillaxsltGuiaRe { get; set; }
        public string PlantillaxsltLiCompra { get; set; }
        public string PlantillaxsltBoletaPago { get; set; }
        #endregion

        public RutaEmpresaGlobal(string ruc)
        {
            // The app setting must name a readable XML file. Load throws otherwise, and nothing
            // here catches the exception.
            string globalConfigPath = ConfigurationManager.AppSettings["ConfigGlobal"];
            string RaizGlobal = "";

            XmlDocument config = new XmlDocument();
            config.Load(globalConfigPath);
            XmlNodeList nodes = config.SelectNodes("/ConfigGlobal");

            // "/ConfigGlobal" matches only the root element, so this loop runs at most once. Each
            // child read must exist, since SelectSingleNode returns null for a missing one and
            // InnerText on null throws.
            foreach (XmlNode node in nodes)
            {
                RaizGlobal = node.SelectSingleNode("Raiz").InnerText;
                PLANTILLAANULACION = node.SelectSingleNode("PlantillaAnulacionMain").InnerText;
                PLANTILLAANULACIONLINEA = node.SelectSingleNode("PlantillaAnulacionLinea").InnerText;
                PLANTILLARESUMENBOLETA = node.SelectSingleNode("PlantillaResumenBoletaMain").InnerText;
                PLANTILLARESUMENLINEADOCU = node.SelectSingleNode("PlantillaResumenBoletaLineaDocu").InnerText;



                PLANTILLARESUMENOPERACION = node.SelectSingleNode("PlantillaResumenBoletaOperacion").InnerText;
                PLANTILLARESUMENNOTA = node.SelectSingleNode("PlantillaResumenBoletaNota").InnerText;

                PLANTILLARESUMENREVERSION = node.SelectSingleNode("PlantillaResumenReversionMain").InnerText;
                PLANTILLARESUMENREVERSIONLINEA = node.SelectSingleNode("PlantillaResumenReversionLinea").InnerText;
                CorreoOkHtml = node.SelectSingleNode("PlantillaCorreoOk").InnerText;
                CorreoAnularHtml = node.SelectSingleNode("PlantillaCorreoAnular").InnerText;
                Convertidorpdf = node.SelectSingleNode("Convertidorpdf").InnerText;
                // PathPDF uses its own root rather than Raiz: a configured "pdf\" with key "ABC"
                // gives "pdf\ABC\TEMP\".
                PathPDF = node.SelectSingleNode("PathPDF").InnerText + ruc + "\\TEMP\\";
                DICCIONARYHTML = node.SelectSingleNode("PathDictionarioHtml").InnerText;
            }


            // Paths are joined by plain concatenation, so Raiz must end with a separator. Raiz
            // "root\" and key "ABC" give ORIGEN "root\ABC\ORIGEN\TEMP\" and CONFIG
            // "root\ABC\CONFIG\KeyConfig.xml".
            RaizEmpresa = RaizGlobal;
            ORIGEN = RaizGlobal + ruc + "\\ORIGEN\\TEMP\\";
            HASH = RaizGlobal + ruc + "\\HASH\\TEMP\\";
            UBLS = RaizGlobal + ruc + "\\UBLS\\TEMP\\";
            LOGEmpresa = RaizGlobal + ruc + "\\LOG\\TEMP\\";
            RutaCDR = RaizGlobal + ruc + "\\CDR\\TEMP\\";
            ENVIOS = RaizGlobal + ruc + "\\ENVIOS\\TEMP\\";
            CONFIG = RaizGlobal + ruc + "\\CONFIG\\KeyConfig.xml";
            // Only a file name built from the key, not a full path.
            UrlLogo = ruc + ".png";


            //RAIZ DOCUMENTOS DOCUMENTO_CE
            QRpng = RaizGlobal + ruc + "\\DOCUMENTO_CE\\QR\\TEMP\\";
            // The template paths below name fixed .xsl files, one inside each per-issuer
            // DOCUMENTO_CE subfolder.
            HTMLxslt = RaizGlobal + ruc + "\\DOCUMENTO_CE\\HTML\\TEMP\\";
            Plantillaxslt = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT\\Plantilla.xsl";

            Plantillaxslt_Ticket = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT_TICKET\\Plantilla_T.xsl";

            Plantillaxslt_Ticket_Res = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT_TICKET_RES\\Plantilla_T_Res.xsl";
            PlantillaxsltGuiaRe = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT_GUIARE\\Plantilla_GuiaRe.xsl";
            PlantillaxsltLiCompra = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT_LICOMPRA\\Plantilla_LiCompra.xsl";
            PlantillaxsltBoletaPago = RaizGlobal + ruc + "\\DOCUMENTO_CE\\FORMATOXSLT_BP\\Plantilla_BP.xsl";


        }
    }
}
