/*
 * Maps a CE element with its ID child for XmlSerializer.
 */
using System.Xml.Serialization;

namespace GeneratorPDF.Models
{
    [XmlRoot(ElementName = "CE")]
    public class CE
    {
        [XmlElement(ElementName = "ID")]
        public string ID { get; set; }
    }
}
