/*
 * One detail row of the DS_FacturaDet dataset, built by Util.ObtenerDetalle from an Invoice or
 * note line.
 */
namespace GeneratorPDF.Models
{
    public class Detalle
    {
        public string Descripcion { get; set; }
        public int NroOrden { get; set; }
        public string NumOrden { get; set; }
        public string CodigoProducto { get; set; }
        public decimal Cantidad { get; set; }
        public decimal ValorUnitario { get; set; }
        public string Unidad { get; set; }
        public decimal PrecioVenta { get; set; }
        public decimal Importe { get; set; }
        public decimal DetMontoIGV { get; set; }
        public decimal IGV { get; set; }
        public decimal SubTotal { get; set; }
        public string DescAndCod { get; set; }
        public string CodAndDesc { get; set; }
        public string Simbolo { get; set; }
        public decimal Dscto { get; set; }
    }
}
