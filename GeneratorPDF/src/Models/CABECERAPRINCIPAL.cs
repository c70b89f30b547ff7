/*
 * Maps a CABECERAPRINCIPAL element for XmlSerializer. Each property reads the child element of the
 * same name as plain text, so the emission date, due date, hour and currency stay unparsed
 * strings. A child element missing from the XML leaves its property null.
 */
using System.Xml.Serialization;

namespace GeneratorPDF.Models
{
    [XmlRoot(ElementName = "CABECERAPRINCIPAL")]
    public class CABECERAPRINCIPAL
    {
        [XmlElement(ElementName = "TipoCE")]
        public string TipoCE { get; set; }
        [XmlElement(ElementName = "ID_CE")]
        public string ID_CE { get; set; }
        [XmlElement(ElementName = "Toperacion")]
        public string Toperacion { get; set; }
        [XmlElement(ElementName = "FEmision")]
        public string FEmision { get; set; }
        [XmlElement(ElementName = "TMoneda")]
        public string TMoneda { get; set; }
        [XmlElement(ElementName = "FecVenc")]
        public string FecVenc { get; set; }
        [XmlElement(ElementName = "HoEmision")]
        public string HoEmision { get; set; }
        [XmlElement(ElementName = "OrdCompra")]
        public string OrdCompra { get; set; }
        [XmlElement(ElementName = "TpoNota")]
        public string TpoNota { get; set; }
        [XmlElement(ElementName = "MotivoNota")]
        public string MotivoNota { get; set; }
    }
}
