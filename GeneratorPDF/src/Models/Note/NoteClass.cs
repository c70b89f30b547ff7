/*
 * Maps a credit or debit note for XmlSerializer. ConvertirPdf renames the CreditNote and DebitNote
 * roots to NoteClass before Util reads the text. Emitter, header, receiver and totals are those of
 * the Invoice; the note adds the affected document.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GeneratorPDF.Models.Note
{
    [XmlRoot(ElementName = "NoteClass")]
    public class NoteClass
    {
        [XmlElement(ElementName = "CABECERAEMISOR")]
        public CABECERAEMISOR CABECERAEMISOR { get; set; }
        [XmlElement(ElementName = "CABECERAPRINCIPAL")]
        public CABECERAPRINCIPAL CABECERAPRINCIPAL { get; set; }
        [XmlElement(ElementName = "CABECERARECEPTOR")]
        public CABECERARECEPTOR CABECERARECEPTOR { get; set; }
        [XmlElement(ElementName = "TOTAL")]
        public TOTAL TOTAL { get; set; }
        [XmlElement(ElementName = "DOCUMENTOAFECTADO")]
        public DOCUMENTOAFECTADO DOCUMENTOAFECTADO { get; set; }
        [XmlElement(ElementName = "LINEAS")]
        public LINEAS LINEAS { get; set; }
    }

    [XmlRoot(ElementName = "DOCUMENTOAFECTADO")]
    public class DOCUMENTOAFECTADO
    {
        [XmlElement(ElementName = "DocTpoDoc")]
        public string DocTpoDoc { get; set; }
        [XmlElement(ElementName = "DocID")]
        public string DocID { get; set; }
    }

    [XmlRoot(ElementName = "LINEAS")]
    public class LINEAS
    {
        [XmlElement(ElementName = "LINEA")]
        public List<LINEA> LINEA { get; set; }
    }
}
