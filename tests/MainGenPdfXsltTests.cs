/*
 * Tests MainGenPdfXslt.Main end to end in the copied sample tree. Each test first stores a source
 * receipt with Work.Origin, then calls Main with a numcpe and a template name, and checks the
 * returned path, the text pdftotext extracts from the PDF and the receipt's log. Failures are
 * expected to come back as the string "Error generación PDF", not as an exception. The QR test
 * skips Main and reaches the private ObtenerDataQR through reflection, so it must set PathEmpresa
 * itself first.
 */
using PDF.Preview.PDF_XSLT;
using System.IO;
using System.Reflection;
using Xunit;

namespace PDF.Tests
{
    public class MainGenPdfXsltTests
    {
        /// <summary>
        /// Guía elements appended at the receipt root; the transfer start date and gross weight
        /// reappear in the tipo 09 PDF text and QR string.
        /// </summary>
        private const string Guia = "<DATOSENVIO><DePesoB>125.50</DePesoB><DeFecIniTrasla>2026-12-19</DeFecIniTrasla></DATOSENVIO>";
        /// <summary>
        /// Liquidación totals; Receipt splices these inside TOTAL instead of appending them at the
        /// root.
        /// </summary>
        private const string LiCompra = "<RIImporReten>12.00</RIImporReten><ImporTotNeto>388.00</ImporTotNeto>";

        [Fact]
        public void A4TakesTheReceiptValuesAndTheHtmlDictionary()
        {
            string numcpe = Work.Ruc + "-01-F001-00000301";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            string path = new MainGenPdfXslt().Main(numcpe, "Fact_A4");

            // The expected path has a backslash before TEMP, so the assertion pins the exact
            // separator Main returns; PdfText turns backslashes into slashes before pdftotext
            // opens it.
            Assert.Equal("sample/PDF/" + Work.Ruc + @"\TEMP\" + numcpe + ".pdf", path);
            string text = Work.PdfText(path);
            Assert.Contains("Cliente: CLIENTE DE PRUEBA S.A. - Documento: 20987654321", text);
            Assert.Contains("Moneda: S/", text);
            Assert.Contains("Servicio de impresión", text);
            // 216.00 and 1416.00 are the IGV and total of the sample factura that Work.Receipt
            // copies.
            Assert.Contains("IGV: 216.00 - Total: 1416.00", text);
            Assert.Contains("Se creó documento PDF A4 " + numcpe, Work.Log(numcpe));
        }

        [Theory]
        [InlineData("Fact_T", "_T.pdf", "Ticket F001-00000302")]
        [InlineData("Fact_T_Res", "_T_Res.pdf", "Ticket Res")]
        public void TicketsGoThroughPdfConvert(string plantilla, string suffix, string shown)
        {
            string numcpe = Work.Ruc + "-03-F001-00000302";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            // The file suffix follows the template name without "Fact": "Fact_T" gives "_T.pdf"
            // and "Fact_T_Res" gives "_T_Res.pdf".
            string path = new MainGenPdfXslt().Main(numcpe, plantilla);

            Assert.Equal("sample/PDF/" + Work.Ruc + @"\TEMP\" + numcpe + suffix, path);
            Assert.Contains(shown, Work.PdfText(path));
        }

        [Theory]
        [InlineData("20302241598-09-T001-00000001", Guia + "<EXTRAS><EXTRA><ExID>14</ExID><ExDato>GR-0001</ExDato></EXTRA></EXTRAS>", "Inicio del traslado: 2026-12-19 - Peso bruto: 125.50")]
        [InlineData(Work.Ruc + "-31-V001-00000001", Guia, "Guía de remisión V001-00000001")]
        [InlineData(Work.Ruc + "-04-E001-00000001", LiCompra, "Retención: 12.00 - Total neto: 388.00")]
        [InlineData(Work.Ruc + "-BP-P001-00000001", "", "Boleta de pago P001-00000001")]
        public void OtherLayoutsTakeTheirOwnTemplate(string numcpe, string extra, string shown)
        {
            // The first row uses RUC 20302241598, so Company copies the sample company and PDF
            // folder under that RUC; the expected path therefore takes the RUC from numcpe.
            Work.Origin(numcpe, Receipt(numcpe, extra));

            // Every row passes "Doc_A4", yet the expected text differs for tipo 09, 31, 04 and BP,
            // so the layout must come from the document type.
            string path = new MainGenPdfXslt().Main(numcpe, "Doc_A4");

            Assert.Equal("sample/PDF/" + numcpe.Split('-')[0] + @"\TEMP\" + numcpe + ".pdf", path);
            Assert.Contains(shown, Work.PdfText(path));
        }

        [Fact]
        public void MissingTemplateIsLogged()
        {
            const string ruc = "20100000003";
            // Company 20100000003 is a fresh copy, so deleting its Plantilla.xsl affects only this
            // test; Main must log the failure and return the error string.
            File.Delete(Work.Company(ruc) + "DOCUMENTO_CE/FORMATOXSLT/Plantilla.xsl");
            string numcpe = ruc + "-01-F001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            Assert.Equal("Error generación PDF", new MainGenPdfXslt().Main(numcpe, "Fact_A4"));
            Assert.Contains("|GenerarPdfXSLT Error: ", Work.Log(numcpe));
        }

        [Fact]
        public void FailedTransformOrConverterIsAnError()
        {
            const string ruc = "20100000008";
            // Refusing ends the transform with xsl:message after the HTML has started; the
            // open-files check asserts that no handle to numcpe.html is left after that failure.
            File.WriteAllText(Work.Company(ruc) + "DOCUMENTO_CE/FORMATOXSLT/Plantilla.xsl", Work.Refusing);
            string numcpe = ruc + "-01-F001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));
            Assert.Equal("Error generación PDF", new MainGenPdfXslt().Main(numcpe, "Fact_A4"));
            Assert.DoesNotContain(numcpe + ".html", Work.OpenFiles());

            const string withoutPdfFolder = "20100000009";
            Work.Company(withoutPdfFolder);
            // Without the company's PDF folder no PDF can be written; WithStrictConverter makes
            // the converter exit non-zero then, since wkhtmltopdf alone exits with 0.
            Directory.Delete("sample/PDF/" + withoutPdfFolder, true);
            numcpe = withoutPdfFolder + "-01-F001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));
            Assert.Equal("Error generación PDF", Work.WithStrictConverter(() => new MainGenPdfXslt().Main(numcpe, "Fact_A4")));
            Assert.Contains("|GenerarPdfXSLT Error: ", Work.Log(numcpe));
        }

        [Fact]
        public void QrDataDependsOnTheDocumentType()
        {
            // For a factura the fields are RUC|tipo|serie|número|IGV|total|fecha|tipo doc
            // receptor|número receptor. For tipo 09 the IGV and total drop out, and the transfer
            // date and gross weight follow the receptor. For 04, retention and total neto replace
            // IGV and total.
            Assert.Equal(Work.Ruc + "|01|F001|00000303|216.00|1416.00|2026-12-18|6|20987654321", DataQr(Work.Ruc + "-01-F001-00000303", ""));
            Assert.Equal(Work.Ruc + "|09|T001|00000303|2026-12-18|6|20987654321|2026-12-19|125.50", DataQr(Work.Ruc + "-09-T001-00000303", Guia));
            Assert.Equal(Work.Ruc + "|04|E001|00000303|12.00|388.00|2026-12-18|6|20987654321", DataQr(Work.Ruc + "-04-E001-00000303", LiCompra));
        }

        /// <summary>The sample receipt with the guía's elements added, or the liquidación's totals.</summary>
        private static string Receipt(string numcpe, string extra)
        {
            return extra == LiCompra ? Work.Receipt(numcpe).Replace("</TOTAL>", LiCompra + "</TOTAL>") : Work.Receipt(numcpe, extra);
        }

        private static string DataQr(string numcpe, string extra)
        {
            Work.Origin(numcpe, Receipt(numcpe, extra));
            // PathEmpresa is built from the RUC segment, for example "20123456789" from
            // "20123456789-01-F001-00000303".
            var generator = new MainGenPdfXslt { PathEmpresa = new PDF.Preview.Helpers.RutaEmpresaGlobal(numcpe.Split('-')[0]) };
            // GetMethod returns null if ObtenerDataQR is renamed or made static, and the Invoke
            // call then fails with NullReferenceException.
            return (string)typeof(MainGenPdfXslt).GetMethod("ObtenerDataQR", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(generator, new object[] { numcpe });
        }
    }
}
