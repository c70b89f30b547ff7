/*
 * Tests MainPreviewPDF.Main, which takes the receipt XML as an argument instead of reading ORIGEN.
 * It returns the PDF as Base64, or an empty string when generation fails. The tests check which
 * generator a company's KeyConfig formato and the template select. An RDLC PDF is recognised by
 * the text "DS_ListaMontosCab:". They also cover the per-RUC extras: a signature hash on tickets,
 * extra footer copies, and a line-count rule for long receipts.
 */
using PDF.Preview.Clases;
using System;
using System.IO;
using Xunit;

namespace PDF.Tests
{
    public class MainPreviewPdfTests
    {
        [Fact]
        public void EscapedReceiptComesBackAsBase64Pdf()
        {
            string numcpe = Work.Ruc + "-01-F001-00000401";
            // Entity-escaped XML with &lt; and &gt; is accepted and must decode back to the
            // receipt.
            string cadena = Work.Receipt(numcpe).Replace("<", "&lt;").Replace(">", "&gt;");

            var preview = new MainPreviewPDF();
            string base64 = preview.Main(cadena, numcpe, "Fact_A4");

            Assert.Contains("N° F001-00000401", Work.PdfText(Convert.FromBase64String(base64)));
            Assert.Contains("|Proceso de Generacion Pdf Completado, Retornando Cadena.", Work.Log(numcpe));
            Assert.False(File.Exists(Work.Company(Work.Ruc) + "ORIGEN/TEMP/" + numcpe + "_or.xml"));
            // The same instance, given a numcpe containing '/', returns "" instead of throwing.
            Assert.Equal("", preview.Main(cadena, Work.Ruc + "-01-F001/00000499", "Fact_A4"));
        }

        [Fact]
        public void NumberThatCannotNameAFileIsRefused()
        {
            string numcpe = Work.Ruc + "-01-F001/00000402";
            Assert.Equal("", new MainPreviewPDF().Main(Work.Receipt(Work.Ruc + "-01-F001-00000402"), numcpe, "Fact_A4"));
            // MainClientePDF, unlike the preview, lets the ArgumentException from the unusable
            // file name escape.
            Assert.Throws<ArgumentException>(() => new MainClientePDF().Main(numcpe, "Fact_A4"));
        }

        [Theory]
        [InlineData("20100000011", "xslt", "Fact_A4", false)]
        [InlineData("20100000011", "xslt", "Ret_A4", true)]
        [InlineData("20100000012", "rdlc", "Fact_A4", true)]
        [InlineData("20562621483", "rdlc", "Fact_T_Res", false)]
        public void FormatoPdfOfKeyConfigChoosesTheGenerator(string ruc, string formato, string plantilla, bool rdlc)
        {
            // The rows check each generator choice. 20100000011 with xslt gets XSLT for Fact_A4
            // but RDLC for Ret_A4. 20100000012 with rdlc gets RDLC. 20562621483 gets no RDLC for
            // Fact_T_Res, even with rdlc set.
            Work.Formato(ruc, formato);
            bool retention = plantilla.StartsWith("Ret_");
            // Retention templates are fed a tipo 20 Retention document built by Work.Retention
            // instead of the factura.
            string numcpe = ruc + (retention ? "-20-R001-00000001" : "-01-F001-00000001");

            string base64 = new MainPreviewPDF().Main(retention ? Work.Retention(numcpe) : Work.Receipt(numcpe), numcpe, plantilla);

            Assert.Equal(rdlc, Work.PdfText(Convert.FromBase64String(base64)).Contains("DS_ListaMontosCab:"));
        }

        [Fact]
        public void LongReceiptsOfTwoRucsSwitchToRdlc()
        {
            const string ruc = "20302241598";
            // Fact_A4.rdlc is copied under the RUC-named template name, so the RDLC path has a
            // report to load.
            File.Copy(Work.Company(ruc) + "DOCUMENTO_CE/PLANTILLA/RDLC/Fact_A4.rdlc", Work.Company(ruc) + "DOCUMENTO_CE/PLANTILLA/RDLC/Fact_20302241598.rdlc", true);
            string numcpe = ruc + "-01-F001-00000001";

            string base64 = new MainPreviewPDF().Main(Work.Receipt(numcpe, "<ADICIONAL><NumLinea>17</NumLinea></ADICIONAL>"), numcpe, "Fact_20302241598");
            Assert.Contains("DS_ListaMontosCab:", Work.PdfText(Convert.FromBase64String(base64)));

            // NumLinea 17 switches to RDLC, while NumLinea 0 or no ADICIONAL returns this message
            // instead of a PDF.
            Assert.Equal("No se obtuvo Linea de detalles", new MainPreviewPDF().Main(Work.Receipt(numcpe, "<ADICIONAL><NumLinea>0</NumLinea></ADICIONAL>"), numcpe, "Fact_20302241598"));
            Assert.Equal("No se obtuvo Linea de detalles", new MainPreviewPDF().Main(Work.Receipt(numcpe), numcpe, "Fact_20302241598"));
        }

        [Fact]
        public void Ruc20604536261TicketCarriesTheHashOfItsSignedXml()
        {
            const string ruc = "20604536261";
            string numcpe = ruc + "-03-B001-00000401";
            Directory.CreateDirectory(Work.Company(ruc) + "ENVIOS/TEMP");
            File.WriteAllText(Work.Company(ruc) + "ENVIOS/TEMP/" + numcpe + ".xml", "<Invoice><Signature><DigestValue>q1w2e3r4t5=</DigestValue></Signature></Invoice>");

            // The DigestValue of the signed XML in ENVIOS/TEMP must be written to HASH/TEMP and
            // printed on the ticket; CASFIRMA is appended as an empty element.
            string base64 = new MainPreviewPDF().Main(Work.Receipt(numcpe, "<CASFIRMA></CASFIRMA>"), numcpe, "Fact_T");

            Assert.Equal("q1w2e3r4t5=", File.ReadAllText(Work.Company(ruc) + "HASH/TEMP/" + numcpe + "_HASH.txt"));
            Assert.Contains("Hash: q1w2e3r4t5=", Work.PdfText(Convert.FromBase64String(base64)));
        }

        [Fact]
        public void Ruc20422096605GetsFourPdfsWithTheirFooters()
        {
            const string ruc = "20422096605";
            Work.Company(ruc);
            string numcpe = ruc + "-01-F001-00000401";

            string base64 = new MainPreviewPDF().Main(Work.Receipt(numcpe, "<EXTRAS><EXTRA><ExID>20</ExID><ExDato>upsimagen</ExDato></EXTRA></EXTRAS>"), numcpe, "Fact_A4");

            // The returned PDF carries Footer_Vacio, and the Emisor, Control and Usuario copies
            // are written beside it in TEMP.
            Assert.Contains("Footer_Vacio", Work.PdfText(Convert.FromBase64String(base64)));
            foreach (string footer in new[] { "Emisor", "Control", "Usuario" })
            {
                Assert.Contains("Footer_" + footer, Work.PdfText("sample/PDF/" + ruc + "/TEMP/" + numcpe + "_" + footer + ".pdf"));
            }

            string otro = ruc + "-01-F001-00000402";
            // A directory at the _Emisor.pdf path stops that copy being written; with the strict
            // converter the whole call returns "".
            Directory.CreateDirectory("sample/PDF/" + ruc + "/TEMP/" + otro + "_Emisor.pdf");
            Assert.Equal("", Work.WithStrictConverter(() => new MainPreviewPDF().Main(Work.Receipt(otro), otro, "Fact_A4")));
        }
    }
}
