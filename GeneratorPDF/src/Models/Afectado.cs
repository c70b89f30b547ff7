/*
 * The document that a note affects: the one row of the DS_ListaDocAfectado dataset.
 */
namespace GeneratorPDF.Models
{
    public class Afectado
    {
        public string CodigoTipoDocumento { get; set; }
        public string ID { get; set; }
    }
}
