/*
 * Turns the XML of an electronic document into the data a ReportViewer report needs, and prepares
 * the images and report-definition text around it. ObtenerObjeto deserializes the XML into a model
 * chosen by the document type code and fills a pipe-separated summary and the receiver document
 * label. ObtenerDetalle and PasarDataSet then turn that same model into line lists and register
 * them as named report data sources, so every call must pass the tipodoc used to deserialize,
 * because each method casts by that code. CrearQR and CrearBarcode write code images to disk and
 * CrearPlantillaTemp writes a template file. ReemplazarParametros and
 * ReemplazarParametrosNoEnviados rewrite parameter expressions inside the RDLC text.
 */
using GeneratorPDF.Models;
using GeneratorPDF.Models.Note;
using GeneratorPDF.Models.Ret;
using Microsoft.Reporting.WebForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace GeneratorPDF.Helper
{
    public sealed class Util
    {
        /// <summary>
        /// Single shared instance; the class holds no other state, so each method works only on its
        /// arguments.
        /// </summary>
        private static readonly Util instance = new Util();

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static Util()
        {
        }

        private Util()
        {
        }

        public static Util Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Creates the directory, along with any missing parent folders, only when it does not
        /// already exist.
        /// </summary>
        public void CrearDirectorio(string path)
        {
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }


        /// <summary>
        /// Picks the model from tipodoc: "01" and "03" deserialize as Invoice, "07" and "08" as
        /// NoteClass, "20" as Retention. Besides returning the model, it overwrites content with a
        /// pipe-separated summary and may set label from the receiver document type. Any other
        /// tipodoc returns a bare object and leaves content and label untouched.
        /// </summary>
        public object ObtenerObjeto(string xml, string tipodoc, ref string content, ref string label)
        {
            // Returned only by the default branch; it carries no document data.
            object comprobante = new object();
            switch (tipodoc)
            {
                case "01":
                case "03":
                    {
                        Models.Invoice Comprobante;
                        // A new serializer is built per call; XML that is malformed or does not
                        // fit the Invoice model makes Deserialize throw, and the exception reaches
                        // the caller.
                        System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(Models.Invoice));
                        using (TextReader reader = new StringReader(xml))
                        {
                            Comprobante = (Models.Invoice)x.Deserialize(reader);
                            reader.Close();
                        }
                        // Fields are joined in a fixed order: emitter number, document type, the
                        // ID with its hyphen turned into a separator, IGV total, total amount,
                        // issue date, receiver document type and receiver number. Example: emitter
                        // "111", type "01", ID "F001-25", IGV "18.00" and total "118.00" give
                        // "111|01|F001|25|18.00|118.00|" followed by the date and receiver fields.
                        // A missing header section or ID makes this line throw.
                        content = Comprobante.CABECERAEMISOR.EmiNumDoc + "|" + Comprobante.CABECERAPRINCIPAL.TipoCE + "|" + Comprobante.CABECERAPRINCIPAL.ID_CE.Replace("-", "|") + "|";
                        content += Comprobante.TOTAL.TotSumIGV + "|" + Comprobante.TOTAL.TotImporTotal + "|";
                        content += Comprobante.CABECERAPRINCIPAL.FEmision + "|" + Comprobante.CABECERARECEPTOR.RecTpoDoc + "|" + Comprobante.CABECERARECEPTOR.RecNumDocu;

                        // label keeps the caller's value when GetLabel does not recognize the
                        // receiver type.
                        GetLabel(Comprobante.CABECERARECEPTOR.RecTpoDoc, ref label);

                        return Comprobante;
                    }
                case "07":
                case "08":
                    {
                        NoteClass Comprobante;
                        System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(Models.Note.NoteClass));
                        using (TextReader reader = new StringReader(xml))
                        {
                            Comprobante = (Models.Note.NoteClass)x.Deserialize(reader);
                            reader.Close();
                        }
                        // Same summary layout as the invoice branch, read from the note model.
                        content = Comprobante.CABECERAEMISOR.EmiNumDoc + "|" + Comprobante.CABECERAPRINCIPAL.TipoCE + "|" + Comprobante.CABECERAPRINCIPAL.ID_CE.Replace("-", "|") + "|";
                        content += Comprobante.TOTAL.TotSumIGV + "|" + Comprobante.TOTAL.TotImporTotal + "|";
                        content += Comprobante.CABECERAPRINCIPAL.FEmision + "|" + Comprobante.CABECERARECEPTOR.RecTpoDoc + "|" + Comprobante.CABECERARECEPTOR.RecNumDocu;

                        GetLabel(Comprobante.CABECERARECEPTOR.RecTpoDoc, ref label);

                        return Comprobante;
                    }
                case "20":
                    {
                        Retention Comprobante;
                        System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(typeof(Models.Ret.Retention));
                        using (TextReader reader = new StringReader(xml))
                        {
                            Comprobante = (Models.Ret.Retention)x.Deserialize(reader);
                            reader.Close();
                        }
                        // Retention summary keeps the same order but takes the emitter number from
                        // EmiNumDocu and the two amounts from DATOCE.ImpTotCE and DATOCE.ImpTot
                        // instead of TOTAL.
                        content = Comprobante.CABECERAEMISOR.EmiNumDocu + "|" + Comprobante.CABECERAPRINCIPAL.TipoCE + "|" + Comprobante.CABECERAPRINCIPAL.ID_CE.Replace("-", "|") + "|";
                        content += Comprobante.DATOCE.ImpTotCE + "|" + Comprobante.DATOCE.ImpTot + "|";
                        content += Comprobante.CABECERAPRINCIPAL.FEmision + "|" + Comprobante.CABECERARECEPTOR.RecTpoDoc + "|" + Comprobante.CABECERARECEPTOR.RecNumDocu;

                        GetLabel(Comprobante.CABECERARECEPTOR.RecTpoDoc, ref label);

                        return Comprobante;
                    }
                default:
                    return comprobante;
            }

        }

        /// <summary>
        /// Maps a receiver document type code to its printed label, for example "6" gives "RUC" and
        /// "1" gives "DNI"; an unknown code, including null, leaves label unchanged rather than
        /// clearing it.
        /// </summary>
        private void GetLabel( string tipo, ref string label)
        {
            switch (tipo)
                {
                    case "0":
                        label = "NO DOM. S/RUC";
                        break;
                    case "1":
                        label = "DNI";
                        break;
                    case "4":
                        label = "C.E.";
                        break;
                    case "6":
                        label = "RUC";
                        break;
                    case "7":
                        label = "PASAPORTE";
                        break;
                    case "A":
                        label = "CED. DIPLOMAT";
                        break;
                    
            }
            
        }

        /// <summary>
        /// Rebuilds the line list of a model returned by ObtenerObjeto for the same tipodoc; objeto
        /// must be of the matching type or the cast throws InvalidCastException. Returns
        /// List&lt;Detalle&gt; for "01", "03", "07" and "08", List&lt;DetRetencion&gt; for "20",
        /// and null for anything else, so the caller must cast the result to the right list type.
        /// </summary>
        public object ObtenerDetalle(object objeto, string tipodoc, string SimboloMoneda)
        {
            switch (tipodoc)
            {
                case "03":
                case "01":
                    {
                        List<Models.Detalle> lista = new List<Models.Detalle>();

                        foreach (Models.LINEA p in ((Models.Invoice)objeto).LINEAS.LINEA)
                        {
                            // A ";;" sequence in the source text marks a line break, so
                            // "Cable;;Rollo" prints on two lines.
                            string desc = p.LnDescrip.Replace(";;", "\n");

                            Models.Detalle listDet = new Models.Detalle();
                            listDet.Descripcion = desc;
                            // NroOrden needs a whole number: a blank or non-numeric order value
                            // throws here, while NumOrden keeps the raw text.
                            listDet.NroOrden = int.Parse(p.LnNroOrden);
                            listDet.NumOrden = p.LnNroOrden;
                            listDet.CodigoProducto = p.LnCodProd;
                            // Amounts are parsed with the es-PE culture's number format, so the
                            // XML text must use that culture's separators. Importe and SubTotal
                            // both take the line sale value, and IGV and DetMontoIGV both take the
                            // line IGV amount.
                            listDet.Cantidad = Convert.ToDecimal(p.LnCantidad, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.ValorUnitario = Convert.ToDecimal(p.LnValUnit, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            // A unit code missing from the Equivalentes table yields an empty unit
                            // label.
                            listDet.Unidad = Equivalentes.Instance.Get_Equivalente(p.LnUndMed);
                            listDet.PrecioVenta = Convert.ToDecimal(p.LnMntPrcVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.Importe = Convert.ToDecimal(p.LnValVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.DetMontoIGV = Convert.ToDecimal(p.LnMntIGV, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.IGV = Convert.ToDecimal(p.LnMntIGV, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.SubTotal = Convert.ToDecimal(p.LnValVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.DescAndCod = p.LnCodProd + "\n" + desc;
                            listDet.CodAndDesc = desc + "\n" + p.LnCodProd;
                            listDet.Simbolo = SimboloMoneda;

                            // Discount is parsed only when the text is non-empty; an empty value
                            // leaves Dscto at its default.
                            if (p.LnDescMnto != "")
                            {
                                listDet.Dscto = Convert.ToDecimal(p.LnDescMnto, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }

                            // A "*b*" marker splits the description into printed text and an
                            // override amount. Example: "Flete*b*25.50" becomes ["Flete",
                            // "25.50"], so Descripcion is "Flete" and Importe becomes 25.50
                            // instead of the line sale value. When the split gives other than two
                            // parts, as with two markers or a "|" already in the text, the values
                            // set above are kept.
                            if (desc.Contains("*b*"))
                            {
                                string[] partes = desc.Replace("*b*", "|").Split('|');
                                if (partes.Length == 2)
                                {
                                    listDet.Descripcion = partes[0];
                                    listDet.Importe = Convert.ToDecimal(partes[1], System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                                    listDet.CodAndDesc = partes[0] + "\n" + listDet.CodigoProducto;
                                }
                            }

                            lista.Add(listDet);
                        }
                        return lista;
                    }
                case "07":
                case "08":
                    {
                        List<Models.Detalle> lista = new List<Models.Detalle>();

                        // Same mapping as the invoice branch applied to note lines; a change to
                        // one branch needs repeating in the other for both document kinds to print
                        // alike.
                        foreach (Models.Note.LINEA p in ((NoteClass)objeto).LINEAS.LINEA)
                        {
                            string desc = p.LnDescrip.Replace(";;", "\n");

                            Models.Detalle listDet = new Models.Detalle();
                            listDet.Descripcion = desc;
                            listDet.NroOrden = int.Parse(p.LnNroOrden);
                            listDet.NumOrden = p.LnNroOrden;
                            listDet.CodigoProducto = p.LnCodProd;
                            listDet.Cantidad = Convert.ToDecimal(p.LnCantidad, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.ValorUnitario = Convert.ToDecimal(p.LnValUnit, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.Unidad = Equivalentes.Instance.Get_Equivalente(p.LnUndMed);
                            listDet.PrecioVenta = Convert.ToDecimal(p.LnMntPrcVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.Importe = Convert.ToDecimal(p.LnValVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.DetMontoIGV = Convert.ToDecimal(p.LnMntIGV, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.IGV = Convert.ToDecimal(p.LnMntIGV, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.SubTotal = Convert.ToDecimal(p.LnValVta, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            listDet.DescAndCod = p.LnCodProd + "\n" + desc;
                            listDet.CodAndDesc = desc + "\n" + p.LnCodProd;
                            listDet.Simbolo = SimboloMoneda;

                            if (p.LnDescMnto != "")
                            {
                                listDet.Dscto = Convert.ToDecimal(p.LnDescMnto, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }

                            if (desc.Contains("*b*"))
                            {
                                string[] partes = desc.Replace("*b*", "|").Split('|');
                                if (partes.Length == 2)
                                {
                                    listDet.Descripcion = partes[0];
                                    listDet.Importe = Convert.ToDecimal(partes[1], System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                                    listDet.CodAndDesc = partes[0] + "\n" + listDet.CodigoProducto;
                                }
                            }

                            lista.Add(listDet);
                        }
                        return lista;
                    }
                case "20":
                    {
                        List<Models.DetRetencion> lista = new List<Models.DetRetencion>();

                        // Each retention item becomes one DetRetencion row; text fields are copied
                        // as they are.
                        foreach (ITEM p in ((Retention)objeto).ITEMS.ITEM)
                        {
                            Models.DetRetencion listDet = new Models.DetRetencion();
                            listDet.TipoDocRelac = p.TpoDocRelac;
                            listDet.NroDocRelac = p.NumDocRelac;
                            listDet.FechaEmisionDocRelac = p.FEmisDocRelac;

                            // Optional numeric and date fields are read only when non-empty, so an
                            // empty value leaves the default of DetRetencion in place; non-empty
                            // amounts are parsed with the es-PE culture.
                            if (p.ITotDocRelac != "")
                            {
                                listDet.ImporteTotDocRelac = Convert.ToDecimal(p.ITotDocRelac, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }
                            listDet.MonedaImpTotDocRelac = p.MDocRelac;

                            if (p.FecMovi != "")
                            {
                                listDet.FechaPago = p.FecMovi;
                            }
                            listDet.NumeroPago = p.NumMovi;

                            if (p.ImpSOperMov != "")
                            {
                                listDet.ImportePagoSinReten = Convert.ToDecimal(p.ImpSOperMov, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }
                            listDet.MonedaPago = p.MonMovi;

                            if (p.ImpOper != "")
                            {
                                listDet.ImporteRetenido = Convert.ToDecimal(p.ImpOper, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }
                            listDet.MonedaImpRetenido = p.MonImpOper;

                            listDet.FechaRetencion = p.FecOper;

                            if (p.ImpTotOper != "")
                            {
                                listDet.ImporteTotxPagoNeto = Convert.ToDecimal(p.ImpTotOper, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE"));
                            }
                            listDet.MonedaTotxPagoNeto = p.MonOper;

                            // Symbol follows the related document's currency: exactly "USD" gives
                            // "$", every other value gives "S/". The SimboloMoneda argument is not
                            // used in this branch.
                            listDet.Simbolo = listDet.MonedaImpTotDocRelac == "USD" ? "$" : "S/";
                            listDet.SimboloSol = "S/";
                            listDet.TipoCambio = p.FactorTC;
                            listDet.FechaCambio = p.FechaTC;

                            lista.Add(listDet);
                        }
                        return lista;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Replaces any existing file at path with a 180 by 180 QR image of contenido with a margin
        /// of 1. Any exception, such as an unwritable path or content the encoder rejects, is
        /// caught and reported as false, so the caller must check the result.
        /// </summary>
        public bool CrearQR(string path, string contenido)
        {
            try
            {

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                BarcodeWriter barcodeWriter = new BarcodeWriter
                {
                    Format = BarcodeFormat.QR_CODE,
                    Options = new EncodingOptions
                    {
                        Height = 180,
                        Width = 180,
                        Margin = 1
                    }
                };
                // The image returned by Write is disposed right after saving, releasing its
                // bitmap.
                using (var imagen = barcodeWriter.Write(contenido))
                {
                    imagen.Save(path);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as CrearQR but draws a CODE_128 linear barcode at 400 by 110; failures return
        /// false instead of throwing.
        /// </summary>
        public bool CrearBarcode(string path, string contenido)
        {
            try
            {

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                BarcodeWriter barcodeWriter = new BarcodeWriter
                {
                    Format = BarcodeFormat.CODE_128,
                    Options = new EncodingOptions
                    {
                        Height = 110,
                        Width = 400,
                        Margin = 1
                    }
                };
                using (var imagen = barcodeWriter.Write(contenido))
                {
                    imagen.Save(path);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Registers the report data sources: line lists under "DS_FacturaDet" for "01", "03", "07"
        /// and "08", an extra one-row "DS_ListaDocAfectado" for "07" and "08", and retention items
        /// under "DS_ListaDetCRECPE" for "20". The names must match the data sets declared in the
        /// report definition for the report to bind them.
        /// </summary>
        public void PasarDataSet(string tipodoc, ref ReportViewer ReportGR, object obj, List<Models.Imagenes> listamonto, string SimboloMoneda)
        {
            switch (tipodoc)
            {
                case "03":
                case "01":
                    {
                        List<Models.Detalle> detail = (List<Models.Detalle>)ObtenerDetalle(obj, tipodoc, SimboloMoneda);

                        ReportGR.LocalReport.DataSources.Add(new ReportDataSource("DS_FacturaDet", detail));
                    }
                    break;
                case "07":
                case "08":
                    {
                        List<Models.Detalle> detail = (List<Models.Detalle>)ObtenerDetalle(obj, tipodoc, SimboloMoneda);
                        NoteClass objeto = (NoteClass)obj;
                        List<Models.Afectado> afectados = new List<Models.Afectado>();
                        // A note carries one affected document, so this list always has exactly
                        // one row with its type and ID.
                        afectados.Add(new Models.Afectado
                        {
                            CodigoTipoDocumento = objeto.DOCUMENTOAFECTADO.DocTpoDoc,
                            ID = objeto.DOCUMENTOAFECTADO.DocID
                        });

                        ReportGR.LocalReport.DataSources.Add(new ReportDataSource("DS_FacturaDet", detail));
                        ReportGR.LocalReport.DataSources.Add(new ReportDataSource("DS_ListaDocAfectado", afectados));
                    }
                    break;

                    case "20":
                    {
                        List<Models.DetRetencion> detail = (List<Models.DetRetencion>)ObtenerDetalle(obj, tipodoc, SimboloMoneda);
                        ReportGR.LocalReport.DataSources.Add(new ReportDataSource("DS_ListaDetCRECPE", detail));
                    }
                    break;
                        
            }

            // Added for every tipodoc, including unknown ones where no line source was registered.
            ReportGR.LocalReport.DataSources.Add(new ReportDataSource("DS_ListaMontosCab", listamonto));

          
        }
        /// <summary>
        /// Rewrites one parameter expression. placeholder is an expression fragment from the RDLC
        /// text and dato its value; the first branch whose marker placeholder contains turns dato
        /// into a literal ("true", "false", text or empty) and sets placeholder to the full
        /// expression to substitute, both returned by ref. If no marker matches, nothing changes.
        /// Numeric branches parse non-empty dato with the es-PE culture and throw on non-numeric
        /// text.
        /// </summary>
        public void ReemplazarParametros(ref string placeholder, ref string dato, ref string Rdlc)
        {

            if (placeholder.Contains("=IIF(Parameters!MontoDetraccion.Value > 0"))
            {
                if (dato != null && dato.Length > 0)
                {
                    // Above zero gives "false", otherwise "true"; for example "150.00" gives
                    // "false". Null or empty dato is left as is.
                    dato = Convert.ToDecimal(dato, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE")) > 0 ? "false" : "true";
                }
                placeholder = "=IIF(Parameters!MontoDetraccion.Value > 0, false, true)";
                // Escaped "&gt;" entities across the whole RDLC become a plain ">", so the
                // normalized placeholder, which uses ">", can be found in the text.
                Rdlc = Rdlc.Replace("&gt;", ">");

                return;
            }
            if (placeholder.Contains("=IIF(Parameters!Detraccion.Value = "))
            {
                if (dato != null && dato.Length > 0)
                {
                    // Zero gives "true" and any other amount, negatives included, gives "false"; a
                    // missing value defaults to "true".
                    dato = Convert.ToDecimal(dato, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE")) == 0 ? "true" : "false";
                }
                else dato = "true";

                placeholder = "=IIF(Parameters!Detraccion.Value = \"1\", true, false)";

                return;
            }
            if (placeholder.Contains("=IIF(Parameters!CtaDetraccion.Value = "))
            {
                // An empty account produces the fixed not-subject message; otherwise the account
                // is appended to the two-line SPOT notice, so "123" ends in "Cta. Cte. N° 123".
                if (dato == null || dato == "")
                {
                    dato = "Esta operación no se encuentra afecta al SPOT";
                }
                else dato = "Operación Sujeta al SPOT\nBanco de la Nación Cta. Cte. N° " + dato;
                placeholder = "=IIF(Parameters!CtaDetraccion.Value = \"000\", \"Esta operación no se encuentra afecta al SPOT\", Parameters!CtaDetraccion.Value)";
                return;
            }
            // Empty order number yields "true" and any value "false"; placeholder is normalized to
            // the expression that compares against ": ".
            if (placeholder.Contains("=Parameters!NroOrdCompra.Value.Visible"))
            {
                if (dato == null || dato.Length == 0)
                {
                    dato = "true";
                }
                else dato = "false";
                placeholder = "=IIF(Parameters!NroOrdCompra.Value = \": \", true, false)";

                return;
            }
            // Same true/false rule as the branch above, but normalized to the expression that
            // compares against an empty string, which ReemplazarParametrosNoEnviados also looks
            // for.
            if (placeholder.Contains("=IIF(Parameters!NroOrdCompra.Value = "))
            {
                if (dato == null || dato.Length == 0)
                {
                    dato = "true";
                }
                else dato = "false";
                placeholder = "=IIF(Parameters!NroOrdCompra.Value = \"\", true, false)";

                return;
            }
            // Unlike the other branches, this one substitutes dato into the RDLC itself and then
            // clears placeholder, so the caller gets an empty placeholder back. For example
            // "12.00" gives "false", while "0" or an empty value gives "true".
            if (placeholder.Contains("=IIF(Parameters!TotalOtrosCargos.Value <&gt> 0"))
            {
                if (dato != null && dato.Length > 0)
                {
                    dato = Convert.ToDecimal(dato, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE")) > 0 ? "false" : "true";
                }
                else dato = "true";

                // Unescaping has to come before the Replace below, which searches for the
                // placeholder written with a plain ">".
                Rdlc = Rdlc.Replace("&gt;", ">");
                placeholder = "=IIF(Parameters!TotalOtrosCargos.Value > 0, false, true)";
                Rdlc = Rdlc.Replace(placeholder, dato.Trim());
                placeholder = "";
                return;
            }
            if (placeholder.Contains("=IIF(Parameters!TotalOtrosCargos.Value > 0"))
            {
                if (dato != null && dato.Length > 0)
                {
                    // A positive amount yields the "(*)" marker text, zero or negative an empty
                    // string; empty dato is left as is.
                    dato = Convert.ToDecimal(dato, System.Globalization.CultureInfo.CreateSpecificCulture("es-PE")) > 0 ? "(*)" : "";
                }

                Rdlc = Rdlc.Replace("&gt;", ">");
                placeholder = "=IIF(Parameters!TotalOtrosCargos.Value > 0, \"(*)\", \"\")";
                return;
            }

            // Translates the affected document type code to its name, for example "07" becomes
            // "Nota de Crédito"; unknown codes stay as they are and placeholder is not changed.
            if (placeholder.Contains("=Parameters!TipoDocAfectado.Value"))
            {

                if (dato != null && dato.Length > 0)
                {
                    switch (dato)
                    {
                        case "03":
                            dato = "Boleta";
                            break;
                        case "01":
                            dato = "Factura";
                            break;
                        case "07":
                            dato = "Nota de Crédito";
                            break;
                        case "08":
                            dato = "Nota de Débito";
                            break;                        
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Replaces the three normalized expressions that ReemplazarParametros can produce for
        /// Detraccion, CtaDetraccion and the empty order-number check with fixed literals: "true",
        /// the not-subject SPOT message and "true". Expressions already replaced are no longer
        /// present, so they are left alone.
        /// </summary>
        public void ReemplazarParametrosNoEnviados(ref string Rdlc)
        {
            if (Rdlc.Contains("=IIF(Parameters!Detraccion.Value = \"1\", true, false)"))
            {
                Rdlc = Rdlc.Replace("=IIF(Parameters!Detraccion.Value = \"1\", true, false)", "true");

            }

            string TextoValidar = "=IIF(Parameters!CtaDetraccion.Value = \"000\", \"Esta operación no se encuentra afecta al SPOT\", Parameters!CtaDetraccion.Value)";

            if (Rdlc.Contains(TextoValidar))
            {
                Rdlc = Rdlc.Replace(TextoValidar, "Esta operación no se encuentra afecta al SPOT");

            }
            TextoValidar = "=IIF(Parameters!NroOrdCompra.Value = \"\", true, false)";
            if (Rdlc.Contains(TextoValidar))
            {
                Rdlc = Rdlc.Replace(TextoValidar, "true");
            }
            
        }
        /// <summary>
        /// Looks up the reason text for a note: TipoCE "07" knows codes "01" to "09" and "08" knows
        /// "01" to "03". Any other pair returns an empty string; for example Code "04" with "07"
        /// gives "Descuento global" but with "08" gives "".
        /// </summary>
        public string Get_Desc_TypeNC_ND(string Code, string TipoCE)
        {
            string descrip = string.Empty;
            switch (TipoCE)
            {
                case "07":
                    {
                        switch (Code)
                        {
                            case "01":
                                descrip = "Anulación de la Operacion";
                                break;
                            case "02":
                                descrip = "Anulación por Error en el RUC";
                                break;
                            case "03":
                                descrip = "Correccion por error en la descripción";
                                break;
                            case "04":
                                descrip = "Descuento global";
                                break;
                            case "05":
                                descrip = "Descuento por Item";
                                break;
                            case "06":
                                descrip = "Devolucion Total";
                                break;
                            case "07":
                                descrip = "Devolucion por Item";
                                break;
                            case "08":
                                descrip = "Bonificacion";
                                break;
                            case "09":
                                descrip = "Disminucion en el valor";
                                break;
                        }
                    }
                    break;
                case "08":
                    {
                        switch (Code)
                        {
                            case "01":
                                descrip = "Intereses por mora";
                                break;
                            case "02":
                                descrip = "Aumento en el valor";
                                break;
                            case "03":
                                descrip = "Penalidades";
                                break;

                        }
                    }
                    break;
            }

            return descrip;
        }

        /// <summary>
        /// Writes content to pathTemp as ISO-8859-1 text after deleting any existing file, so the
        /// file holds only this content even though the writer opens in append mode. Any I/O or
        /// encoding error returns false instead of throwing.
        /// </summary>
        public bool CrearPlantillaTemp(string pathTemp, string content)
        {
            try
            {
                Encoding codigo = Encoding.GetEncoding("ISO-8859-1");
                if (System.IO.File.Exists(pathTemp))
                {
                    System.IO.File.Delete(pathTemp);
                }
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(pathTemp, true, codigo))
                {
                    sw.Write(content);
                    sw.Close();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

    }

}
