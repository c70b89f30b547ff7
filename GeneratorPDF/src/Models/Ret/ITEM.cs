/*
 * Maps one related document of a Retention for XmlSerializer; Util parses the amounts itself.
 */
using System.Xml.Serialization;

namespace GeneratorPDF.Models.Ret
{
    [XmlRoot(ElementName = "ITEM")]
    public class ITEM
    {
        [XmlElement(ElementName = "TpoDocRelac")]
        public string TpoDocRelac { get; set; }
        [XmlElement(ElementName = "NumDocRelac")]
        public string NumDocRelac { get; set; }
        [XmlElement(ElementName = "FEmisDocRelac")]
        public string FEmisDocRelac { get; set; }
        [XmlElement(ElementName = "ITotDocRelac")]
        public string ITotDocRelac { get; set; }
        [XmlElement(ElementName = "MDocRelac")]
        public string MDocRelac { get; set; }
        [XmlElement(ElementName = "FecMovi")]
        public string FecMovi { get; set; }
        [XmlElement(ElementName = "NumMovi")]
        public string NumMovi { get; set; }
        [XmlElement(ElementName = "ImpSOperMov")]
        public string ImpSOperMov { get; set; }
        [XmlElement(ElementName = "MonMovi")]
        public string MonMovi { get; set; }
        [XmlElement(ElementName = "ImpOper")]
        public string ImpOper { get; set; }
        [XmlElement(ElementName = "MonImpOper")]
        public string MonImpOper { get; set; }
        [XmlElement(ElementName = "FecOper")]
        public string FecOper { get; set; }
        [XmlElement(ElementName = "ImpTotOper")]
        public string ImpTotOper { get; set; }
        [XmlElement(ElementName = "MonOper")]
        public string MonOper { get; set; }
        [XmlElement(ElementName = "FactorTC")]
        public string FactorTC { get; set; }
        [XmlElement(ElementName = "FechaTC")]
        public string FechaTC { get; set; }
    }
}
