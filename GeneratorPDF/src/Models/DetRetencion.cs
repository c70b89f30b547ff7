/*
 * One row of the DS_ListaDetCRECPE dataset, built by Util.ObtenerDetalle from a Retention ITEM.
 */
namespace GeneratorPDF.Models
{
    public class DetRetencion
    {
        public string TipoDocRelac { get; set; }
        public string NroDocRelac { get; set; }
        public string FechaEmisionDocRelac { get; set; }
        public decimal ImporteTotDocRelac { get; set; }
        public string MonedaImpTotDocRelac { get; set; }
        public string FechaPago { get; set; }
        public string NumeroPago { get; set; }
        public decimal ImportePagoSinReten { get; set; }
        public string MonedaPago { get; set; }
        public decimal ImporteRetenido { get; set; }
        public string MonedaImpRetenido { get; set; }
        public string FechaRetencion { get; set; }
        public decimal ImporteTotxPagoNeto { get; set; }
        public string MonedaTotxPagoNeto { get; set; }
        public string Simbolo { get; set; }
        public string SimboloSol { get; set; }
        public string TipoCambio { get; set; }
        public string FechaCambio { get; set; }
    }
}
