/*
 * One detail line of a credit or debit note: the fields of an Invoice line, under a type of its
 * own that Util names. Its XML type name differs so that XmlSerializer can hold both types.
 */
using System.Xml.Serialization;

namespace GeneratorPDF.Models.Note
{
    [XmlType(TypeName = "NoteLINEA")]
    public class LINEA : Models.LINEA
    {
    }
}
