/*
 * Maps one detail line of an Invoice for XmlSerializer; Util parses the amounts itself.
 */
using System.Xml.Serialization;

namespace GeneratorPDF.Models
{
    [XmlRoot(ElementName = "LINEA")]
    public class LINEA
    {
        [XmlElement(ElementName = "LnDescrip")]
        public string LnDescrip { get; set; }
        [XmlElement(ElementName = "LnNroOrden")]
        public string LnNroOrden { get; set; }
        [XmlElement(ElementName = "LnCodProd")]
        public string LnCodProd { get; set; }
        [XmlElement(ElementName = "LnCantidad")]
        public string LnCantidad { get; set; }
        [XmlElement(ElementName = "LnValUnit")]
        public string LnValUnit { get; set; }
        [XmlElement(ElementName = "LnUndMed")]
        public string LnUndMed { get; set; }
        [XmlElement(ElementName = "LnMntPrcVta")]
        public string LnMntPrcVta { get; set; }
        [XmlElement(ElementName = "LnValVta")]
        public string LnValVta { get; set; }
        [XmlElement(ElementName = "LnMntIGV")]
        public string LnMntIGV { get; set; }
        [XmlElement(ElementName = "LnDescMnto")]
        public string LnDescMnto { get; set; }
    }
}
