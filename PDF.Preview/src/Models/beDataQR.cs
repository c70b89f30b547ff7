/*
 * Plain data holder of string fields describing one document: issuer key, type, series and
 * correlative, tax and total amounts, issue date and receiver, plus fields prefixed GR and LC.
 */
namespace PDF.Preview.Models
{
    public class beDataQR
    {
        public string RucEmisor { get; set; }
        public string DocTipo { get; set; }
        public string DocSerie { get; set; }
        public string DocCorrelativo { get; set; }

        public string TotSumaIGV { get; set; }
        public string TotImporTotal { get; set; }

        public string FechaEmision { get; set; }
        public string ReceptorTipoDoc { get; set; }
        public string ReceptorRuc { get; set; }


        public string GRPesoBruto { get; set; }
        public string GRFecTraslado { get; set; }

        //Percepcion 
        public string LCImporReten { get; set; }
        public string LCImporTotNeto { get; set; }

        /// <summary>
        /// Every field starts as an empty string, so a new instance returns no null from any
        /// property until a caller assigns one.
        /// </summary>
        public beDataQR()
        {
            this.RucEmisor = "";
            this.DocTipo = "";
            this.DocSerie = "";
            this.DocCorrelativo = "";
            this.TotSumaIGV = "";
            this.TotImporTotal = "";

            this.FechaEmision = "";
            this.ReceptorTipoDoc = "";
            this.ReceptorRuc = "";

            this.GRPesoBruto = "";
            this.GRFecTraslado = "";

            this.LCImporReten = "";
            this.LCImporTotNeto = "";
        }
    }
}
