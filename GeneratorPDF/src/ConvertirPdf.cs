/*
 * Fills the text of an RDLC report template with values taken from a receipt XML, then renders it
 * to a PDF. ProcesarPdf clears the per-document fields, builds the paths from the document number
 * and template name, and reads the template, source XML and dictionary files. It then calls
 * GeneracionPDF once, or four times for one RUC. GeneracionPDF replaces placeholders by plain
 * string replacement, writes a temporary RDLC, sets the Extra parameters, makes the QR and barcode
 * images and binds the data. CrearPDFandSave then renders A4 or ticket output and deletes the
 * temporary files. The instance fields carry state between these calls, so ProcesarPdf must run
 * first.
 */
using GeneratorPDF.Helper;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GeneratorPDF.Models;

namespace GeneratorPDF
{
    public class ConvertirPdf
    {        
        private Encoding ISO_8859_1 = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>
        /// Template text read by ProcesarPdf; GeneracionPDF rewrites it in place with each
        /// replacement.
        /// </summary>
        private string PlantillaRdlcXml = string.Empty;
        /// <summary>
        /// Source receipt XML as text, with CreditNote and DebitNote already renamed to NoteClass.
        /// </summary>
        private string XmlOrigen = string.Empty;
        /// <summary>
        /// Dictionary text, one "tag,placeholder" entry per line; GeneracionPDF turns line breaks
        /// into ';' before splitting.
        /// </summary>
        private string DiccionarioText = string.Empty;
        /// <summary>
        /// Second dash-separated segment of the document number, passed to the Util helpers.
        /// </summary>
        private string TipoCE = string.Empty;

        /// <summary>
        /// Paths built by RutaEmpresa; ProcesarPdf later edits PathPDF, RdlcTemp and footer_DALSALOR
        /// on this object.
        /// </summary>
        private RutaEmpresa _pathEmpresa;
        public RutaEmpresa PathEmpresa
        {
            get { return _pathEmpresa; }
            set { _pathEmpresa = value; }
        }

        /// <summary>
        /// Captured once when the instance is built, so every log line this instance writes carries
        /// that same 12-hour timestamp.
        /// </summary>
        string fechaGlo = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");

        /// <summary>
        /// Replaced with a new viewer in GeneracionPDF, and disposed and set to null in the finally
        /// block of CrearPDFandSave.
        /// </summary>
        public ReportViewer ReportGR = new ReportViewer();

        /// <summary>
        /// Template name; its second '_' segment decides the layout, so "X_T_Res" selects the
        /// ticket layout and a name with no '_' throws.
        /// </summary>
        private string PlantillaGlobal = "";

        /// <summary>
        /// Pass number, 0 to 3, of the four-footer loop in ProcesarPdf.
        /// </summary>
        private int contadorDALSALOR = 0;

        /// <summary>
        /// Método que recibe los parámetros: Número completo del CPE y plantilla
        /// </summary>
        public string ProcesarPdf(string numcpe, string plantilla)
        {
            // Cleared so that a reused instance never mixes text from the previous document into
            // this one.
            PlantillaRdlcXml = string.Empty;
            XmlOrigen = string.Empty;
            DiccionarioText = string.Empty;
            TipoCE = string.Empty;

            // The document number must have at least two dash-separated parts, for example "A-B-C"
            // gives ruc "A" and TipoCE "B"; fewer parts throw IndexOutOfRangeException.
            var dataCPE = numcpe.Split('-');
            var ruc = dataCPE[0];
            TipoCE = dataCPE[1];


            PathEmpresa = new RutaEmpresa(ruc, numcpe, plantilla);
            PlantillaGlobal = plantilla;

            // Ticket layout inserts "_T" into the file names, except for one RUC. A "Res" template
            // then extends it, so "doc.pdf" becomes "doc_T.pdf" and then "doc_T_Res.pdf". The Res
            // step only works because it runs on the name the first step already changed.
            string[] tipoImp = PlantillaGlobal.Split('_');
            if (tipoImp[1] == "T" && ruc != "20604536261")
            {
                PathEmpresa.PathPDF = PathEmpresa.PathPDF.Replace(".pdf", "_T.pdf");
                PathEmpresa.RdlcTemp = PathEmpresa.RdlcTemp.Replace(".rdlc", "_T.rdlc");
                if (plantilla.Contains("Res"))
                {
                    PathEmpresa.PathPDF = PathEmpresa.PathPDF.Replace("_T.pdf", "_T_Res.pdf");
                    PathEmpresa.RdlcTemp = PathEmpresa.RdlcTemp.Replace("_T.rdlc", "_T_Res.rdlc");
                }
            }

            // Nothing in this method catches errors, so a missing file throws straight to the
            // caller.
            PlantillaRdlcXml = System.IO.File.ReadAllText(PathEmpresa.PathRdlcXml);
            XmlOrigen = System.IO.File.ReadAllText(PathEmpresa.PathXml);
            DiccionarioText = System.IO.File.ReadAllText(PathEmpresa.Diccionario);


            // Both note roots are renamed so that every later step sees a single NoteClass name
            // for either kind of note.
            XmlOrigen = XmlOrigen.Replace("CreditNote", "NoteClass");
            XmlOrigen = XmlOrigen.Replace("DebitNote", "NoteClass");

            bool result = false;
            var LogError = string.Empty;

            // For this RUC, four PDFs are made from the same data, each with its own footer image.
            // Passes 0 to 2 add the _Emisor, _Control and _Usuario suffixes, and the last pass
            // writes the unsuffixed path with Fox_.png. A failed pass ends the loop with its result
            // and LogError; otherwise PathPDF ends on the unsuffixed path that is returned.
            if (ruc == "20422096605")
            {
                // The base values are saved because each pass overwrites both fields on
                // PathEmpresa.
                string pathPDF = PathEmpresa.PathPDF;
                string pathfooter_DALSALOR = PathEmpresa.footer_DALSALOR;

                contadorDALSALOR = 0;
                while (contadorDALSALOR < 4)
                {
                    if (contadorDALSALOR == 0)
                    {
                        PathEmpresa.footer_DALSALOR = pathfooter_DALSALOR + "Footer_Emisor.png";
                        PathEmpresa.PathPDF = pathPDF.Replace(".pdf", "_Emisor.pdf");
                    }
                    if (contadorDALSALOR == 1)
                    {
                        PathEmpresa.footer_DALSALOR = pathfooter_DALSALOR + "Footer_Control.png";
                        PathEmpresa.PathPDF = pathPDF.Replace(".pdf", "_Control.pdf");
                    }
                    if (contadorDALSALOR == 2)
                    {
                        PathEmpresa.footer_DALSALOR = pathfooter_DALSALOR + "Footer_Usuario.png";
                        PathEmpresa.PathPDF = pathPDF.Replace(".pdf", "_Usuario.pdf");
                    }
                    if (contadorDALSALOR == 3)
                    {
                        PathEmpresa.footer_DALSALOR = pathfooter_DALSALOR + "Fox_.png";
                        PathEmpresa.PathPDF = pathPDF;
                    }

                    LogError = GeneracionPDF(numcpe, ref result);
                    if (!result)
                    {
                        break;
                    }
                    contadorDALSALOR++;
                }
            }
            else
            {
                LogError = GeneracionPDF(numcpe, ref result);
            }


            // On success the layout is logged and the PDF path is returned; on failure the
            // exception message from CrearPDFandSave is returned in its place.
            if (result)
            {
                // This check ignores the RUC exception above, so that RUC is still logged as a
                // ticket even though its file names carry no "_T".
                if (tipoImp[1] == "T")
                {
                    if (plantilla.Contains("Res"))
                    {
                        txtLog(numcpe + "_Se creó documento PDF Ticket Res " + numcpe);
                    }
                    else
                    {
                        txtLog(numcpe + "_Se creó documento PDF Ticket " + numcpe);
                    }
                }
                else
                {
                    txtLog(numcpe + "_Se creó documento PDF A4 " + numcpe);
                }


                return PathEmpresa.PathPDF;
            }
            else
            {
                return LogError;
            }
        }

        /// <summary>
        /// Expects "&lt;numcpe&gt;_&lt;text&gt;": the first '_' segment names the log file and the
        /// second becomes the line, so any text after a further '_' is dropped. Each call appends
        /// that line and a separator in ISO-8859-1.
        /// </summary>
        private void txtLog(string men)
        {
            var Men = men.Split('_');
            using (StreamWriter writer = new StreamWriter(PathEmpresa.LOGEmpresa + @"log_" + Men[0] + ".txt", true, ISO_8859_1))
            {
                writer.WriteLine(fechaGlo + "|" + Men[1]);
                writer.WriteLine("------------------------------------------------------------");
            }
        }

        /// <summary>
        /// Builds the filled template and the report for the current document, then hands off to
        /// CrearPDFandSave, whose result and message it returns. It reads XmlOrigen, TipoCE and
        /// PathEmpresa, and it changes PlantillaRdlcXml, DiccionarioText and ReportGR.
        /// </summary>
        public string GeneracionPDF(string numcpe, ref bool result)
        {
            //Obtenemos el objeto de datos a partir del xml emitido
            string tpoDocCli = string.Empty;
            string tpoDocCliCorto = string.Empty;
            // Returns the data object for the report dataset and fills both client-document
            // strings through ref. tpoDocCliCorto later feeds the QR image, and tpoDocCli replaces
            // the ValueTpoDocCli value.
            object itemCli = GeneratorPDF.Helper.Util.Instance.ObtenerObjeto(XmlOrigen, TipoCE, ref tpoDocCliCorto, ref tpoDocCli);
            //Creamos el objeto de tipo XMLDOCUMENT para procesar el xml de entrada
            var xmlDocument = new XmlDocument();
            // Trimmed because LoadXml throws when any whitespace comes before the XML declaration.
            xmlDocument.LoadXml(XmlOrigen.Trim());
            //Reemplazamos caracteres para procesar mejor el Diccionario de datos
            DiccionarioText = DiccionarioText.Replace("\r\n", ";");
            //Del XML de entrada obtenemos las etiquetas EXTRAS
            //los cuales se usaran para reemplazar los lugares dentro del RDLC
            XmlNodeList Extras = xmlDocument.GetElementsByTagName("EXTRA");
            string TextoBarcode = string.Empty;
            string SoloTexto = string.Empty;
            string ImpGlobSoles = string.Empty;

            // Each EXTRA holds an index as its first child and a value as its second. Index "9"
            // feeds the barcode, "1" feeds TextoNeto and "2" feeds ImpGlobSoles. When an index
            // repeats, the last one wins.
            for (int i = 0; i <= Extras.Count - 1; i++)
            {
                if (Extras[i].ChildNodes[0].InnerText == "9")
                    TextoBarcode = Extras[i].ChildNodes[1].InnerText;

                if (Extras[i].ChildNodes[0].InnerText == "1")
                    SoloTexto = Extras[i].ChildNodes[1].InnerText;
                if (Extras[i].ChildNodes[0].InnerText == "2")
                    ImpGlobSoles = Extras[i].ChildNodes[1].InnerText;
            }

            // The barcode text is never empty: "000" is used when there is no index 9, and longer
            // values are cut to their first 15 characters.
            if (TextoBarcode == "")
                TextoBarcode = "000";

            if (TextoBarcode.Length > 15)
                TextoBarcode = TextoBarcode.Substring(0, 15);

            //Ahora empezamos a reemplazar
            string moneda = string.Empty;
            //leemos del diccionario de datos, que almacena las etiquetas del XML de entrada


            string[] listaVariables = DiccionarioText.Split(';');
            // Each entry "tag,placeholder" takes the inner XML of the first element with that tag
            // and puts it in place of the placeholder text in the template. Any failure skips only
            // that entry and the loop goes on. Failures include a missing tag (a null node), an
            // unparsable number or date, or an empty entry from a trailing ';'. A skipped entry
            // leaves its placeholder in the template for the later passes.
            for (int i = 0; i < listaVariables.Length; i++)
            {

                try
                {
                    string valor = string.Empty;
                    string[] itemVar = listaVariables[i].Split(',');
                    valor = xmlDocument.GetElementsByTagName(itemVar[0])[0].InnerXml;

                    // Totals become two-decimal numbers with group separators in the current
                    // culture; under en-US "1234.5" becomes "1,234.50".
                    if (itemVar[0] == "TotImporTotal")
                    {
                        valor = Convert.ToDecimal(valor).ToString("N2");
                    }
                    if (itemVar[0] == "TotVtaGrab")
                    {
                        valor = Convert.ToDecimal(valor).ToString("N2");
                    }
                    if (itemVar[0] == "TotSumIGV")
                    {
                        valor = Convert.ToDecimal(valor).ToString("N2");
                    }
                    if (itemVar[0] == "TotVtaInaf")
                    {
                        valor = Convert.ToDecimal(valor).ToString("N2");
                    }
                    if (itemVar[0] == "TotVtaExon")
                    {
                        valor = Convert.ToDecimal(valor).ToString("N2");
                    }



                    // The Moneda expression contains commas, so Split cut it into parts; parts 1
                    // to 3 are joined again to rebuild it. "SOLES" in any case maps to "S/" and
                    // every other value maps to "US $". The result is kept in moneda for the
                    // currency replacements after the loop.
                    if (itemVar[1].Contains("=IIF(Parameters!Moneda.Value = "))
                    {
                        if (valor != null)
                        {
                            valor = valor.ToUpper() == "SOLES" ? "S/" : "US $";
                        }
                        itemVar[1] = itemVar[1] + "," + itemVar[2] + "," + itemVar[3];
                        moneda = valor;
                    }


                    // Placeholder, value and template all pass by ref, so the checks below see
                    // itemVar[1] and valor as this call leaves them.
                    Util.Instance.ReemplazarParametros(ref itemVar[1], ref valor, ref PlantillaRdlcXml);

                    //CONDICIONES ESPECIALES
                    if (itemVar[1].Contains("=Parameters!ValueTpoDocCli.Value") && valor != null && valor.Length > 0)
                    {
                        valor = tpoDocCli;
                    }

                    // The expression is true when the date is "-". A real date, longer than one
                    // character and not "-", gives "false"; anything else gives "true". The
                    // placeholder is then changed to the exact expression text, so the final
                    // Replace targets that expression.
                    if (itemVar[1].Contains(@"=IIF(Parameters!FechaTipoCambio.Value = ")) //Situar condicion
                    {
                        if (valor != null && valor.Length > 1 && valor != "-")
                        {
                            valor = "false";
                        }
                        else { valor = "true"; }
                        itemVar[1] = @"=IIF(Parameters!FechaTipoCambio.Value = ""-"", true, false)"; //Actualizamos variable
                    }

                    //Además añadimos la condición para el TipoCambio
                    decimal tipoCambio = 0;
                    // A numeric rate above 1 gives "false" and a rate of 1 or less gives "true",
                    // for example "3.75" gives "false" and "0" gives "true". A value that is not a
                    // number stays as it is and keeps its own placeholder.
                    if (itemVar[1].Contains(@"=Parameters!TipoCambio.Value"))
                    {
                        if (valor != null && decimal.TryParse(valor, out tipoCambio))
                        {
                            valor = tipoCambio > 1 ? "false" : "true";
                            itemVar[1] = @"=IIF(Parameters!FechaTipoCambio.Value = ""-"", true, false)"; //Actualizamos variable
                        }
                    }

                    if (itemVar[1].Contains(@"="": "" + Parameters!TipoCambio.Value")) { valor = ": " + valor; }

                    // Prefix checks: the value gets the same literal text that its template
                    // expression puts in front of the parameter.
                    if (itemVar[1].Contains("N° ")) { valor = "N° " + valor; }

                    if (itemVar[1].Contains("R.U.C.: ")) { valor = "R.U.C.: " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!RucCliente.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=""Nro. Documento: "" + Parameters!ClienteRuc.Value")) { valor = "Nro. Documento: " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!ClienteRuc.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=Parameters!ClienteRuc.Value")) { valor = ": " + valor; }

                    if (itemVar[1].Contains(@"="": "" + Parameters!RazonSocialCliente.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=""Cliente: "" + Parameters!ClienteRazonSocial.Value")) { valor = "Cliente: " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!ClienteRazonSocial.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=Parameters!ClienteRazonSocial.Value")) { valor = ": " + valor; }

                    // Dates are parsed with the current culture and always shown as dd/MM/yyyy. A
                    // value that will not parse throws, and that entry is skipped.
                    if (itemVar[1].Contains(@"=""Fecha: "" + Parameters!FechaEmision.Value"))
                    {
                        valor = "Fecha: " + Convert.ToDateTime(valor).ToString("dd/MM/yyyy");
                    }
                    if (itemVar[1].Contains(@"="": ""+Parameters!FechaEmision.Value"))
                    {
                        valor = ": " + Convert.ToDateTime(valor).ToString("dd/MM/yyyy");
                    }
                    if (itemVar[1].Contains(@"="": "" + Parameters!FechaEmision.Value"))
                    {
                        valor = ": " + Convert.ToDateTime(valor).ToString("dd/MM/yyyy");
                    }
                    if (itemVar[1].Contains(@"=Parameters!FechaEmision.Value"))
                    {
                        valor = ": " + Convert.ToDateTime(valor).ToString("dd/MM/yyyy");
                    }
                    if (itemVar[1].Contains(@"="": ""+ CDate(Parameters!FechaEmision.Value).ToString(""dd-MM-yyyy"")"))
                    {
                        valor = ": " + Convert.ToDateTime(valor).ToString("dd/MM/yyyy");
                    }

                    if (itemVar[1].Contains(@"=Parameters!DirCliente.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!DireccionCliente.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!ClienteDireccion.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=Parameters!ClienteDireccion.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=""Dirección: "" + Parameters!ClienteDireccion.Value")) { valor = "Dirección: " + valor; }

                    if (itemVar[1].Contains(@"="": "" + Parameters!GuiaDocumento.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!NroOrdCompra.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": ""+ Parameters!NroOrdCompra.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!Moneda.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": ""+Parameters!Moneda.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=Parameters!Moneda.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"=""Motivo: "" + Parameters!MotivoAnulado.Value")) { valor = "Motivo: " + valor; }
                    if (itemVar[1].Contains(@"="": ""+Parameters!TipoDocAfectado.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!TipoDocAfectado.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": ""+Parameters!NroDocAfectado.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": "" + Parameters!NroDocAfectado.Value")) { valor = ": " + valor; }
                    if (itemVar[1].Contains(@"="": ""+Parameters!CodTpoND.Value")) { valor = ": " + valor; }
                    // Order matters: the code is first turned into its description for this
                    // document type, and only then does the matching check below add ": ".
                    if (itemVar[1].Contains(@"="": ""+Parameters!DescTpoND.Value"))
                    {
                        valor = GeneratorPDF.Helper.Util.Instance.Get_Desc_TypeNC_ND(valor, TipoCE);                       
                    }
                    if (itemVar[1].Contains(@"="": ""+Parameters!DescTpoND.Value")) { valor = ": " + valor; }

                    // The rate is wrapped in the same fixed label and percent sign as the template
                    // expression.
                    if (itemVar[1].Contains(@"=""Tasa Retención:   "" + Parameters!TasaRetencion.Value + ""%""")) { valor = "Tasa Retención:   " + valor + " %"; }
                    if (itemVar[1].Contains(@"=""Régimen Retención: TASA ""+ Parameters!TasaRetencion.Value + ""%""")) { valor = "Régimen Retención: TASA   " + valor + "%"; }

                    if (itemVar[1].Contains("=Parameters!FormaPago.Value")) { valor = ": " + valor; }

                    //Remplazamos finalmente
                    PlantillaRdlcXml = PlantillaRdlcXml.Replace(itemVar[1], valor.Trim());
                }
                catch (Exception)
                {
                }
            }




            var detValBBSS = xmlDocument.GetElementsByTagName("DetValBBSS");


            // With no DetValBBSS content, the Detraccion "1" expression becomes "false" and the
            // "2" expression becomes "true"; when the content exists, the two are reversed.
            if ((detValBBSS[0] == null || detValBBSS[0].InnerXml == ""))
            {
                //DETRACCIONES
                if (PlantillaRdlcXml.Contains("=IIF(Parameters!Detraccion.Value=\"1\", true, false)"))
                {
                    PlantillaRdlcXml = PlantillaRdlcXml.Replace("=IIF(Parameters!Detraccion.Value=\"1\", true, false)", "false");
                }

                if (PlantillaRdlcXml.Contains("=IIF(Parameters!Detraccion.Value=\"2\", true, false)"))
                {
                    PlantillaRdlcXml = PlantillaRdlcXml.Replace("=IIF(Parameters!Detraccion.Value=\"2\", true, false)", "true");
                }
            }
            else
            {
                if (PlantillaRdlcXml.Contains("=IIF(Parameters!Detraccion.Value=\"1\", true, false)"))
                {
                    PlantillaRdlcXml = PlantillaRdlcXml.Replace("=IIF(Parameters!Detraccion.Value=\"1\", true, false)", "true");
                }

                if (PlantillaRdlcXml.Contains("=IIF(Parameters!Detraccion.Value=\"2\", true, false)"))
                {
                    PlantillaRdlcXml = PlantillaRdlcXml.Replace("=IIF(Parameters!Detraccion.Value=\"2\", true, false)", "false");
                }
            }
            //DETRACCIONES

            Util.Instance.ReemplazarParametrosNoEnviados(ref PlantillaRdlcXml);

            // The currency expressions become ": S/" and "S/" when moneda is "S/". Any other
            // moneda, including empty when no Moneda entry was found, gives ": $" and "$".
            var itemReemplazo = "=IIF(Parameters!Moneda.Value = \"SOLES\", \": S/\",\": $\")";
            var itemPorReemplazar = moneda == "S/" ? ": " + moneda : ": $";
            PlantillaRdlcXml = PlantillaRdlcXml.Replace(itemReemplazo, itemPorReemplazar);

            itemReemplazo = "=IIF(Parameters!Moneda.Value = \"SOLES\", \"S/\", \"$\")";
            itemPorReemplazar = moneda == "S/" ? moneda : "$";
            PlantillaRdlcXml = PlantillaRdlcXml.Replace(itemReemplazo, itemPorReemplazar);

            // Filled from EXTRA indexes 1 and 2, or emptied when those indexes are absent.
            itemReemplazo = "=Parameters!TextoNeto.Value";
            itemPorReemplazar = SoloTexto;
            PlantillaRdlcXml = PlantillaRdlcXml.Replace(itemReemplazo, itemPorReemplazar);

            itemReemplazo = "=Parameters!ImpGlobSoles.Value";
            itemPorReemplazar = ImpGlobSoles;
            PlantillaRdlcXml = PlantillaRdlcXml.Replace(itemReemplazo, itemPorReemplazar);

            //REEMPLAZO ESPECIALE PARA LOS CARACTERES QUE SON INGRESADOS COMO INDICADOR DE ESQUEMA XML
            PlantillaRdlcXml = PlantillaRdlcXml.Replace(@"utf-8", @"iso-8859-1");
            PlantillaRdlcXml = PlantillaRdlcXml.Replace("\r\n", "");

            // The report is loaded from the file written here; CrearPDFandSave deletes that file
            // when it finishes.
            Util.Instance.CrearPlantillaTemp(PathEmpresa.RdlcTemp, PlantillaRdlcXml);

            ReportGR = new ReportViewer();
            ReportGR.LocalReport.ReportPath = PathEmpresa.RdlcTemp;

            //HACEMOS CARGA DE PARAMETROS EXTRAS
            var paramList = ReportGR.LocalReport.GetParameters().Where(x => x.Name.ToLower().Contains("extra")).ToList();

            try
            {
                // Slot i pairs with the i-th EXTRA element and is named "Extra" plus that
                // element's own index. Slots past the last EXTRA get "Extra<i>" with an empty
                // value. Names the report does not declare leave their slot null, and null slots
                // are not set. Any exception here is caught and ignored, and rendering carries on.
                ReportParameter[] userArray = new ReportParameter[paramList.Count];
                for (int i = 0; i <= paramList.Count - 1; i++)
                {
                    string extraIndex = "";
                    string extraValue = "";
                    if (i >= Extras.Count)
                    {
                        extraIndex = String.Format("Extra{0}", i);
                        extraValue = "";
                    }
                    else
                    {
                        extraIndex = "Extra" + Extras[i].ChildNodes[0].InnerText;
                        extraValue = Extras[i].ChildNodes[1].InnerText;
                        // For these indexes, a value with a '.' becomes a two-decimal number, so
                        // "1500.5" becomes "1,500.50" under en-US. A value that fails to parse
                        // stays raw.
                        if (extraIndex == "Extra6" || extraIndex == "Extra7" || extraIndex == "Extra8" || extraIndex == "Extra10")
                        {
                            if (extraValue.Contains("."))
                            {
                                try
                                {
                                    extraValue = Convert.ToDecimal(extraValue).ToString("N2");
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }

                    // Each of these four markers becomes a line break in the parameter text.
                    extraValue = extraValue.Replace("*b*", "\n");
                    extraValue = extraValue.Replace("*B*", "\n");
                    extraValue = extraValue.Replace("*p*", "\n");
                    extraValue = extraValue.Replace("*P*", "\n");

                    var customParam = paramList.Find(x => x.Name.ToLower() == extraIndex.ToLower());
                    if (customParam != null)
                    {
                        userArray[i] = new ReportParameter(extraIndex, extraValue);
                    }

                }
                ReportGR.LocalReport.SetParameters(userArray.Where(x => x != null));
            }
            catch (Exception)
            {
            }

            //HACEMOS CARGA DE PARAMETROS EXTRAS

            //CARGA Y ASOCIA LAS IMAGENES

            List<GeneratorPDF.Models.Imagenes> imagenes = new List<GeneratorPDF.Models.Imagenes>();

            // Both images are written to the paths on PathEmpresa and read back as bytes. A file
            // that does not exist leaves its byte field null. LogoEmpresa carries the footer image
            // that the four-footer loop chose.
            Util.Instance.CrearQR(PathEmpresa.QR, tpoDocCliCorto);
            Util.Instance.CrearBarcode(PathEmpresa.BarCode, TextoBarcode);

            imagenes.Add(new GeneratorPDF.Models.Imagenes()
            {
                LogoEmpresa = (File.Exists(PathEmpresa.footer_DALSALOR) ? File.ReadAllBytes(PathEmpresa.footer_DALSALOR) : null),
                BarCode = (File.Exists(PathEmpresa.BarCode) ? File.ReadAllBytes(PathEmpresa.BarCode) : null),
                CodigoPDF417 = (File.Exists(PathEmpresa.QR) ? File.ReadAllBytes(PathEmpresa.QR) : null),
            });

            // The dataset is bound and refreshed before rendering, so the report reads the final
            // parameters and images.
            Util.Instance.PasarDataSet(TipoCE, ref ReportGR, itemCli, imagenes, moneda);
            ReportGR.LocalReport.Refresh();
            return CrearPDFandSave(numcpe, ref result);
        }

        /// <summary>
        /// Writes the rendered report to PathPDF and replaces any earlier file. It sets result to
        /// true and returns an empty string on success, or sets it to false and returns the
        /// exception message. Whatever happens, the temporary RDLC, QR and barcode files are
        /// deleted, and ReportGR is disposed and becomes null. That is why each GeneracionPDF pass
        /// creates its own viewer.
        /// </summary>
        private string CrearPDFandSave(string num_ce, ref bool result)
        {
            try
            {

                if (File.Exists(PathEmpresa.PathPDF))
                {
                    File.Delete(PathEmpresa.PathPDF);
                }

                // The layout comes from the same template segment as in ProcesarPdf; the RUC
                // exception there changes only file names, not this choice.
                string[] tipoFormato = PlantillaGlobal.Split('_');
                if (tipoFormato[1] == "T")
                {
                    ImprimeTicket(ReportGR);
                }
                else
                {
                    ReportGR.ProcessingMode = ProcessingMode.Local;

                    Warning[] warnings;
                    string[] streamids;
                    string mimeType;
                    string encoding;
                    string fileNameExtension;

                    byte[] renderedBytes;

                    // With null device info, the page size and margins come from the report
                    // definition.
                    renderedBytes = ReportGR.LocalReport.Render(
                        "PDF",
                        null,
                        out mimeType,
                        out encoding,
                        out fileNameExtension,
                        out streamids,
                        out warnings);

                    // FileMode.Create truncates any file that already exists at that path.
                    using (FileStream fs = new FileStream(PathEmpresa.PathPDF, FileMode.Create))
                    {
                        fs.Write(renderedBytes, 0, renderedBytes.Length);
                        fs.Close();
                    }

                }
                result = true;
                return "";
            }
            catch (Exception ex)
            {
                result = false;
                return ex.Message;
            }
            finally
            {
                if (File.Exists(PathEmpresa.RdlcTemp))
                {
                    File.Delete(PathEmpresa.RdlcTemp);
                }
                if (File.Exists(PathEmpresa.QR))
                {
                    File.Delete(PathEmpresa.QR);
                }
                if (File.Exists(PathEmpresa.BarCode))
                {
                    File.Delete(PathEmpresa.BarCode);
                }

                ReportGR.Dispose();
                ReportGR = null;
            }
        }

        /// <summary>
        /// Renders the given viewer to PDF with an 80 mm wide, 170 mm high page and the margins
        /// listed here, which override the report's own page settings. The output goes to PathPDF.
        /// The whitespace inside the DeviceInfo string falls between elements.
        /// </summary>
        public void ImprimeTicket(ReportViewer ReportGR)
        {
            string deviceInfo =
                "<DeviceInfo>" +
                "<OutputFormat>EMF</OutputFormat>" +
                "<PageWidth>80mm</PageWidth>\r\n" +
                "            <PageHeight>170mm</PageHeight>" +
                "<MarginTop>0.1in</MarginTop>" +
                "<MarginLeft>5.10mm</MarginLeft>\r\n" +
                "                <MarginRight>0.50mm</MarginRight>" +
                "<MarginBottom>0.0in</MarginBottom>" +
                "</DeviceInfo>";

            ReportGR.ProcessingMode = ProcessingMode.Local;



            byte[] renderedBytes = ReportGR.LocalReport.Render("PDF", deviceInfo);
            using (FileStream fs = new FileStream(PathEmpresa.PathPDF, FileMode.Create))
            {
                fs.Write(renderedBytes, 0, renderedBytes.Length);
                fs.Close();
            }


        }
    }
}
