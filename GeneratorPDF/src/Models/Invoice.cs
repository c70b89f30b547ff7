/*
 * Maps an Invoice (factura or boleta) for XmlSerializer, with the header, receiver, totals and
 * detail lines that Util reads. Every value stays the element's plain text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GeneratorPDF.Models
{
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "CABECERAEMISOR")]
        public CABECERAEMISOR CABECERAEMISOR { get; set; }
        [XmlElement(ElementName = "CABECERAPRINCIPAL")]
        public CABECERAPRINCIPAL CABECERAPRINCIPAL { get; set; }
        [XmlElement(ElementName = "CABECERARECEPTOR")]
        public CABECERARECEPTOR CABECERARECEPTOR { get; set; }
        [XmlElement(ElementName = "TOTAL")]
        public TOTAL TOTAL { get; set; }
        [XmlElement(ElementName = "LINEAS")]
        public LINEAS LINEAS { get; set; }
    }

    [XmlRoot(ElementName = "CABECERAEMISOR")]
    public class CABECERAEMISOR
    {
        [XmlElement(ElementName = "EmiNumDoc")]
        public string EmiNumDoc { get; set; }
    }

    [XmlRoot(ElementName = "CABECERARECEPTOR")]
    public class CABECERARECEPTOR
    {
        [XmlElement(ElementName = "RecTpoDoc")]
        public string RecTpoDoc { get; set; }
        [XmlElement(ElementName = "RecNumDocu")]
        public string RecNumDocu { get; set; }
    }

    [XmlRoot(ElementName = "TOTAL")]
    public class TOTAL
    {
        [XmlElement(ElementName = "TotSumIGV")]
        public string TotSumIGV { get; set; }
        [XmlElement(ElementName = "TotImporTotal")]
        public string TotImporTotal { get; set; }
    }

    [XmlRoot(ElementName = "LINEAS")]
    public class LINEAS
    {
        [XmlElement(ElementName = "LINEA")]
        public List<LINEA> LINEA { get; set; }
    }
}
