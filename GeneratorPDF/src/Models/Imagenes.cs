/*
 * The image bytes of the DS_ListaMontosCab dataset: logo or footer, barcode and QR.
 */
namespace GeneratorPDF.Models
{
    public class Imagenes
    {
        public byte[] LogoEmpresa { get; set; }
        public byte[] BarCode { get; set; }
        public byte[] CodigoPDF417 { get; set; }
    }
}
