/*
 * Tests MainPDF.Main, whose results are "code|message" strings: "0|Se creó documento PDF A4" on
 * success and "1|Error generación PDF" on failure. Without a template argument the stored receipt
 * goes through the company's Plantilla.xsl and the converter into sample/PDF/<ruc>/TEMP. With a
 * template argument nothing is produced.
 */
using GeneratorPDF;
using System.IO;
using Xunit;

namespace PDF.Tests
{
    public class MainPdfTests
    {
        [Fact]
        public void WithoutTemplateTheReceiptGoesThroughPlantillaXslAndTheConverter()
        {
            string numcpe = Work.Ruc + "-01-F001-00000201";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            Assert.Equal("0|Se creó documento PDF A4", new MainPDF().Main(numcpe));

            string text = Work.PdfText("sample/PDF/" + Work.Ruc + "/TEMP/" + numcpe + ".pdf");
            Assert.Contains("EMPRESA DE MUESTRA S.A.C. - R.U.C. 20123456789", text);
            Assert.Contains("N° F001-00000201 - Fecha: 2026-12-18", text);
            Assert.Contains("IGV: 216.00 - Total: 1416.00", text);
            // After success the source _or.xml and the intermediate HTML must both be gone.
            Assert.False(File.Exists(Work.Company(Work.Ruc) + "ORIGEN/TEMP/" + numcpe + "_or.xml"));
            Assert.False(File.Exists(Work.Company(Work.Ruc) + "DOCUMENTO_CE/HTML/TEMP/" + numcpe + ".html"));
        }

        [Fact]
        public void WithTemplateNothingIsMade()
        {
            string numcpe = Work.Ruc + "-01-F001-00000202";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            // "Fact_A4" is a template that MainGenPdfXslt accepts, yet here it yields the error
            // and no PDF file.
            Assert.Equal("1|Error generación PDF", new MainPDF().Main(numcpe, "Fact_A4"));
            Assert.False(File.Exists("sample/PDF/" + Work.Ruc + "/TEMP/" + numcpe + ".pdf"));
        }

        [Fact]
        public void FailedTransformOrConverterIsAnError()
        {
            const string ruc = "20100000006";
            // These are the same two failures as in MainGenPdfXsltTests, under RUCs 20100000006
            // and 20100000007, so each starts from its own fresh company copy.
            File.WriteAllText(Work.Company(ruc) + "DOCUMENTO_CE/FORMATOXSLT/Plantilla.xsl", Work.Refusing);
            string numcpe = ruc + "-01-F001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));
            Assert.Equal("1|Error generación PDF", new MainPDF().Main(numcpe));
            Assert.DoesNotContain(numcpe + ".html", Work.OpenFiles());

            const string withoutPdfFolder = "20100000007";
            Work.Company(withoutPdfFolder);
            Directory.Delete("sample/PDF/" + withoutPdfFolder, true);
            numcpe = withoutPdfFolder + "-01-F001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));
            Assert.Equal("1|Error generación PDF", Work.WithStrictConverter(() => new MainPDF().Main(numcpe)));
            Assert.Contains("|GenerarPdfXSLT Error: ", Work.Log(numcpe));
        }
    }
}
