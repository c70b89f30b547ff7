using GeneratorPDF;
using GeneratorPDF.Helper;
using System.IO;
using Xunit;

namespace PDF.Tests
{
    public class ConvertirPdfTests
    {
        [Fact]
        public void FacturaA4FillsThePlaceholdersAndTheDetailRows()
        {
            string numcpe = Work.Ruc + "-01-F001-00000101";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            string path = new ConvertirPdf().ProcesarPdf(numcpe, "Fact_A4");

            Assert.Equal("sample/PDF/" + Work.Ruc + @"\" + numcpe + ".pdf", path);
            string text = Work.PdfText(path);
            Assert.Contains("R.U.C.: 20123456789\nN° F001-00000101\nFecha: 18/12/2026\nCliente: CLIENTE DE PRUEBA S.A.\nRUC\nNro. Documento: 20987654321\nS/\n1,200.00\n216.00\n1,416.00\n", text);
            Assert.Contains("Extra1: MIL CUATROCIENTOS DIECISEIS CON 00/100 SOLES", text);
            Assert.Contains("Cantidad: 2\nValorUnitario: 500.00\nUnidad: UNI\n", text);
            Assert.Contains("Descripcion: Papel bond A4\n", text);
            Assert.Contains("Importe: 200.00\n", text);
            Assert.Contains("Dscto: 5.00", text);
            Assert.Matches(@"BarCode: [1-9]\d*\nCodigoPDF417: [1-9]\d*", text);
            Assert.Contains("Se creó documento PDF A4 " + numcpe, Work.Log(numcpe));
            string documento = Work.Company(Work.Ruc) + "DOCUMENTO_CE/";
            Assert.False(File.Exists(documento + "PLANTILLA/TEMP_RDLC/" + numcpe + ".rdlc"));
            Assert.False(File.Exists(documento + "QR/" + numcpe + ".bmp"));
            Assert.False(File.Exists(documento + "BARCODE/" + numcpe + ".bmp"));
        }

        [Fact]
        public void CreditNoteShowsItsTypeAndTheAffectedDocument()
        {
            string numcpe = Work.Ruc + "-07-FC01-00000001";
            string xml = Work.Receipt(numcpe, "<DOCUMENTOAFECTADO><DocTpoDoc>01</DocTpoDoc><DocID>F001-00000001</DocID></DOCUMENTOAFECTADO>")
                .Replace("Invoice>", "CreditNote>")
                .Replace("<TMoneda>", "<TpoNota>01</TpoNota><MotivoNota>Error en el precio</MotivoNota><TMoneda>");
            Work.Origin(numcpe, xml);

            string text = Work.PdfText(new ConvertirPdf().ProcesarPdf(numcpe, "NotC_A4"));

            Assert.Contains(": Anulación de la Operacion\nMotivo: Error en el precio\nFactura\n: F001-00000001\n", text);
            Assert.Contains("DS_ListaDocAfectado:\nCodigoTipoDocumento: 01\nID: F001-00000001", text);
            Assert.Contains("Unidad: UNI", text);
        }

        [Fact]
        public void RetentionListsItsRelatedDocuments()
        {
            string numcpe = Work.Ruc + "-20-R001-00000001";
            Work.Origin(numcpe, Work.Retention(numcpe));

            string text = Work.PdfText(new ConvertirPdf().ProcesarPdf(numcpe, "Ret_A4"));

            Assert.Contains("R.U.C.: 20123456789\nN° R001-00000001\n", text);
            Assert.Matches("Tasa Retención: +3 %\n30.00\n970.00\n", text);
            Assert.Contains("NroDocRelac: F001-00000050", text);
            Assert.Contains("ImporteTotDocRelac: 1000.00", text);
            Assert.Contains("ImporteRetenido: 30.00", text);
            Assert.Contains("Simbolo: $\nSimboloSol: S/\nTipoCambio: 3.75\n", text);
        }

        [Theory]
        [InlineData(Work.Ruc, "Fact_T", "_T.pdf", "Ticket ")]
        [InlineData(Work.Ruc, "Fact_T_Res", "_T_Res.pdf", "Ticket Res ")]
        [InlineData("20604536261", "Fact_T", ".pdf", "Ticket ")]
        public void TicketsAre80By170mm(string ruc, string plantilla, string suffix, string logged)
        {
            string numcpe = ruc + "-03-B001-00000001";
            Work.Origin(numcpe, Work.Receipt(numcpe));

            string path = new ConvertirPdf().ProcesarPdf(numcpe, plantilla);

            Assert.Equal("sample/PDF/" + ruc + @"\" + numcpe + suffix, path);
            Assert.Contains("/MediaBox [0 0 226.77 481.89]", File.ReadAllText(path.Replace('\\', '/')));
            Assert.Contains("Se creó documento PDF " + logged + numcpe, Work.Log(numcpe));
        }

        [Fact]
        public void Ruc20422096605GetsFourCopiesEachWithItsFooter()
        {
            const string ruc = "20422096605";
            string numcpe = ruc + "-01-F001-00000001";
            string[] footers = { "Footer_Emisor.png", "Footer_Control.png", "Footer_Usuario.png", "Fox_.png" };
            string[] suffixes = { "_Emisor", "_Control", "_Usuario", "" };
            for (int i = 0; i < 4; i++)
            {
                File.WriteAllBytes(Work.Company(ruc) + "DOCUMENTO_CE/LOGO/" + footers[i], new byte[i + 1]);
            }
            Work.Origin(numcpe, Work.Receipt(numcpe));

            string path = new ConvertirPdf().ProcesarPdf(numcpe, "Fact_A4");

            Assert.Equal("sample/PDF/" + ruc + @"\" + numcpe + ".pdf", path);
            for (int i = 0; i < 4; i++)
            {
                Assert.Contains("LogoEmpresa: " + (i + 1) + "\n", Work.PdfText(path.Replace(".pdf", suffixes[i] + ".pdf")));
            }

            string otro = ruc + "-01-F001-00000002";
            Directory.CreateDirectory("sample/PDF/" + ruc + "/" + otro + "_Emisor.pdf");
            Work.Origin(otro, Work.Receipt(otro));
            Assert.NotEqual("sample/PDF/" + ruc + @"\" + otro + ".pdf", new ConvertirPdf().ProcesarPdf(otro, "Fact_A4"));
        }

        [Fact]
        public void MissingReceiptOrTemplateThrows()
        {
            string numcpe = Work.Ruc + "-01-F001-00000102";
            Assert.Throws<FileNotFoundException>(() => new ConvertirPdf().ProcesarPdf(numcpe, "Fact_A4"));
            Work.Origin(numcpe, Work.Receipt(numcpe));
            Assert.Throws<FileNotFoundException>(() => new ConvertirPdf().ProcesarPdf(numcpe, "Nada_A4"));
        }

        [Fact]
        public void DetraccionTipoCambioAndExtraValuesFollowTheReceipt()
        {
            const string ruc = "20100000001";
            string rdlc = Work.Company(ruc) + "DOCUMENTO_CE/PLANTILLA/RDLC/Reglas_A4.rdlc";
            File.WriteAllText(rdlc, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Report>"
                + "<Textbox><Value>Detraccion1</Value></Textbox><Textbox><Value>=IIF(Parameters!Detraccion.Value=\"1\", true, false)</Value></Textbox>"
                + "<Textbox><Value>Detraccion2</Value></Textbox><Textbox><Value>=IIF(Parameters!Detraccion.Value=\"2\", true, false)</Value></Textbox>"
                + "<Textbox><Value>SinTipoCambio</Value></Textbox><Textbox><Value>=IIF(Parameters!FechaTipoCambio.Value = \"-\", true, false)</Value></Textbox>"
                + "<ReportParameters><ReportParameter Name=\"Extra1\" /><ReportParameter Name=\"Extra6\" /></ReportParameters></Report>");
            string dictionary = File.ReadAllText("sample/diccionarioPDF.txt");
            if (!dictionary.Contains("TCambio"))
            {
                File.WriteAllText("sample/diccionarioPDF.txt", dictionary + "TCambio,=Parameters!TipoCambio.Value\r\n");
            }
            string conDetraccion = ruc + "-01-F001-00000001";
            Work.Origin(conDetraccion, Work.Receipt(conDetraccion, "<DetValBBSS>120.00</DetValBBSS><TCambio>3.75</TCambio>")
                .Replace("MIL CUATROCIENTOS DIECISEIS CON 00/100 SOLES</ExDato>", "uno*b*dos</ExDato></EXTRA><EXTRA><ExID>6</ExID><ExDato>1500.5</ExDato>"));
            string text = Work.PdfText(new ConvertirPdf().ProcesarPdf(conDetraccion, "Reglas_A4"));
            Assert.Contains("Detraccion1\ntrue\nDetraccion2\nfalse\nSinTipoCambio\nfalse\n", text);
            Assert.Contains("Extra1: uno\ndos\nExtra6: 1,500.50\n", text);

            string sinDetraccion = ruc + "-01-F001-00000002";
            Work.Origin(sinDetraccion, Work.Receipt(sinDetraccion, "<TCambio>1</TCambio>")
                .Replace("SOLES</ExDato>", "SOLES</ExDato></EXTRA><EXTRA><ExID>5</ExID><ExDato>sin parámetro</ExDato>"));
            text = Work.PdfText(new ConvertirPdf().ProcesarPdf(sinDetraccion, "Reglas_A4"));
            Assert.Contains("Detraccion1\nfalse\nDetraccion2\ntrue\nSinTipoCambio\ntrue\n", text);
            Assert.Contains("Extra1: MIL CUATROCIENTOS DIECISEIS CON 00/100 SOLES", text);
        }

        [Fact]
        public void ReemplazarParametrosTurnsDetraccionExpressionsIntoVisibility()
        {
            Assert.Equal(new[] { "=IIF(Parameters!MontoDetraccion.Value > 0, false, true)", "false", "a > b" }, Reemplazar("=IIF(Parameters!MontoDetraccion.Value > 0, false, true)", "12.50", "a &gt; b"));
            Assert.Equal("true", Reemplazar("=IIF(Parameters!MontoDetraccion.Value > 0, false, true)", "0")[1]);
            Assert.Equal(new[] { "=IIF(Parameters!Detraccion.Value = \"1\", true, false)", "false", "" }, Reemplazar("=IIF(Parameters!Detraccion.Value = \"1\", true, false)", "4"));
            Assert.Equal("true", Reemplazar("=IIF(Parameters!Detraccion.Value = \"1\", true, false)", "0")[1]);
            Assert.Equal("true", Reemplazar("=IIF(Parameters!Detraccion.Value = \"1\", true, false)", "")[1]);
            Assert.Equal("Esta operación no se encuentra afecta al SPOT", Reemplazar("=IIF(Parameters!CtaDetraccion.Value = \"000\", x)", "")[1]);
            Assert.Equal("Operación Sujeta al SPOT\nBanco de la Nación Cta. Cte. N° 00-123", Reemplazar("=IIF(Parameters!CtaDetraccion.Value = \"000\", x)", "00-123")[1]);
        }

        [Fact]
        public void ReemplazarParametrosRewritesOrderCargosAndAffectedDocument()
        {
            Assert.Equal(new[] { "=IIF(Parameters!NroOrdCompra.Value = \": \", true, false)", "false", "" }, Reemplazar("=Parameters!NroOrdCompra.Value.Visible", "OC-7"));
            Assert.Equal(new[] { "=IIF(Parameters!NroOrdCompra.Value = \"\", true, false)", "true", "" }, Reemplazar("=IIF(Parameters!NroOrdCompra.Value = \"x\")", ""));
            Assert.Equal(new[] { "", "false", "<V>false</V>" }, Reemplazar("=IIF(Parameters!TotalOtrosCargos.Value <&gt> 0, false, true)", "5", "<V>=IIF(Parameters!TotalOtrosCargos.Value &gt; 0, false, true)</V>"));
            Assert.Equal(new[] { "", "true", "<V>true</V>" }, Reemplazar("=IIF(Parameters!TotalOtrosCargos.Value <&gt> 0, false, true)", null, "<V>=IIF(Parameters!TotalOtrosCargos.Value &gt; 0, false, true)</V>"));
            Assert.Equal("(*)", Reemplazar("=IIF(Parameters!TotalOtrosCargos.Value > 0, \"(*)\", \"\")", "5")[1]);
            Assert.Equal("", Reemplazar("=IIF(Parameters!TotalOtrosCargos.Value > 0, \"(*)\", \"\")", "0")[1]);
            Assert.Equal("Nota de Crédito", Reemplazar("=Parameters!TipoDocAfectado.Value", "07")[1]);
            Assert.Equal("99", Reemplazar("=Parameters!TipoDocAfectado.Value", "99")[1]);
        }

        [Fact]
        public void ReemplazarParametrosNoEnviadosFillsTheDefaults()
        {
            string rdlc = "<A>=IIF(Parameters!Detraccion.Value = \"1\", true, false)</A>"
                + "<B>=IIF(Parameters!CtaDetraccion.Value = \"000\", \"Esta operación no se encuentra afecta al SPOT\", Parameters!CtaDetraccion.Value)</B>"
                + "<C>=IIF(Parameters!NroOrdCompra.Value = \"\", true, false)</C>";
            Util.Instance.ReemplazarParametrosNoEnviados(ref rdlc);
            Assert.Equal("<A>true</A><B>Esta operación no se encuentra afecta al SPOT</B><C>true</C>", rdlc);
        }

        [Fact]
        public void EquivalentesNamesTheUnitsOfMeasure()
        {
            Assert.Equal("UNI", Equivalentes.Instance.Get_Equivalente("NIU"));
            Assert.Equal("HORA", Equivalentes.Instance.Get_Equivalente("HUR"));
            Assert.Equal("", Equivalentes.Instance.Get_Equivalente("ZZZ"));
        }

        private static string[] Reemplazar(string placeholder, string dato, string rdlc = "")
        {
            Util.Instance.ReemplazarParametros(ref placeholder, ref dato, ref rdlc);
            return new[] { placeholder, dato, rdlc };
        }
    }
}
