/*
 * Maps a Retention (comprobante de retención) for XmlSerializer: its emitter, header, receiver,
 * totals and the related documents in ITEMS. Every value stays the element's plain text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GeneratorPDF.Models.Ret
{
    [XmlRoot(ElementName = "Retention")]
    public class Retention
    {
        [XmlElement(ElementName = "CABECERAEMISOR")]
        public CABECERAEMISOR CABECERAEMISOR { get; set; }
        [XmlElement(ElementName = "CABECERAPRINCIPAL")]
        public CABECERAPRINCIPAL CABECERAPRINCIPAL { get; set; }
        [XmlElement(ElementName = "CABECERARECEPTOR")]
        public CABECERARECEPTOR CABECERARECEPTOR { get; set; }
        [XmlElement(ElementName = "DATOCE")]
        public DATOCE DATOCE { get; set; }
        [XmlElement(ElementName = "ITEMS")]
        public ITEMS ITEMS { get; set; }
    }

    [XmlRoot(ElementName = "CABECERAEMISOR")]
    public class CABECERAEMISOR
    {
        [XmlElement(ElementName = "EmiNumDocu")]
        public string EmiNumDocu { get; set; }
    }

    [XmlRoot(ElementName = "DATOCE")]
    public class DATOCE
    {
        [XmlElement(ElementName = "ImpTotCE")]
        public string ImpTotCE { get; set; }
        [XmlElement(ElementName = "ImpTot")]
        public string ImpTot { get; set; }
    }

    [XmlRoot(ElementName = "ITEMS")]
    public class ITEMS
    {
        [XmlElement(ElementName = "ITEM")]
        public List<ITEM> ITEM { get; set; }
    }
}
