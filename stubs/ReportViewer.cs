/*
 * Stand-in for Microsoft's ReportViewer (Microsoft.Reporting.WebForms), a report renderer that no
 * registry reachable here serves. It holds only the members that ConvertirPdf and Util call. It
 * reads the RDLC file for its parameters and text boxes, keeps the parameters and data sources it
 * is given, and renders them as plain lines of text in a minimal PDF: the text box values, then
 * each parameter as "Name: value", then each data source row, one "Property: value" line each.
 * It does not lay out the report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public enum ProcessingMode { Local, Remote }

    public class ReportViewer : IDisposable
    {
        public LocalReport LocalReport { get; } = new LocalReport();
        public ProcessingMode ProcessingMode { get; set; }

        /// <summary>Lets go of the data sources that the report holds.</summary>
        public void Dispose()
        {
            LocalReport.DataSources.Clear();
        }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
    }

    public class ReportParameterInfo
    {
        public string Name { get; set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public class Warning
    {
    }

    public class LocalReport
    {
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public string ReportPath { get; set; }
        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        /// <summary>The ReportParameter names that the RDLC file declares; a missing file throws.</summary>
        public IEnumerable<ReportParameterInfo> GetParameters()
        {
            return Elements(XDocument.Load(ReportPath), "ReportParameter")
                .Select(p => new ReportParameterInfo { Name = (string)p.Attribute("Name") });
        }

        /// <summary>Sets all the given parameters, or none of them when one is null.</summary>
        public void SetParameters(IEnumerable<ReportParameter> values)
        {
            List<ReportParameter> given = values.ToList();
            if (given.Contains(null))
            {
                throw new ArgumentNullException(nameof(values));
            }
            foreach (ReportParameter parameter in given)
            {
                parameters[parameter.Name] = parameter.Value;
            }
        }

        public void Refresh()
        {
        }

        public byte[] Render(string format, string deviceInfo)
        {
            var lines = Elements(XDocument.Load(ReportPath), "Textbox")
                .SelectMany(t => t.Descendants().Where(e => e.Name.LocalName == "Value"))
                .Select(v => v.Value).ToList();
            lines.AddRange(parameters.Select(p => p.Key + ": " + p.Value));
            foreach (ReportDataSource source in DataSources)
            {
                foreach (object row in (IEnumerable)source.Value)
                {
                    lines.Add(source.Name + ":");
                    foreach (var property in row.GetType().GetProperties())
                    {
                        object value = property.GetValue(row);
                        lines.Add(property.Name + ": " + (value is byte[] bytes ? bytes.Length.ToString() : Convert.ToString(value, CultureInfo.CurrentCulture)));
                    }
                }
            }
            return WritePdf(lines, Size(deviceInfo, "PageWidth", 595), Size(deviceInfo, "PageHeight", 842));
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            return Render(format, deviceInfo);
        }

        private static IEnumerable<XElement> Elements(XDocument report, string name)
        {
            return report.Descendants().Where(e => e.Name.LocalName == name);
        }

        /// <summary>A page size of the device info in points ("80mm", "8.5in", "21cm"), else the A4 default.</summary>
        private static double Size(string deviceInfo, string name, double byDefault)
        {
            Match match = Regex.Match(deviceInfo ?? "", "<" + name + @">\s*([\d.]+)\s*(mm|cm|in)\s*</");
            if (!match.Success)
            {
                return byDefault;
            }
            double value = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            return value * (match.Groups[2].Value == "in" ? 72 : match.Groups[2].Value == "cm" ? 72 / 2.54 : 72 / 25.4);
        }

        /// <summary>Writes the lines in 8-point Helvetica (WinAnsi), wrapped to the page width, over as many pages as they take.</summary>
        private static byte[] WritePdf(IEnumerable<string> lines, double width, double height)
        {
            const double fontSize = 8, leading = 10, margin = 14;
            int perLine = Math.Max(10, (int)((width - 2 * margin) / (fontSize * 0.5)));
            int perPage = Math.Max(1, (int)((height - 2 * margin) / leading));
            var wrapped = new List<string>();
            foreach (string line in lines.SelectMany(l => (l ?? "").Split('\n')))
            {
                string rest = line.TrimEnd('\r');
                do
                {
                    wrapped.Add(rest.Substring(0, Math.Min(perLine, rest.Length)));
                    rest = rest.Substring(Math.Min(perLine, rest.Length));
                } while (rest.Length > 0);
            }

            var pages = new List<string>();
            for (int start = 0; start == 0 || start < wrapped.Count; start += perPage)
            {
                var content = new StringBuilder();
                content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1} TL {2} {3} Td\n", fontSize, leading, margin, height - margin - fontSize);
                foreach (string line in wrapped.Skip(start).Take(perPage))
                {
                    content.Append('(').Append(line.Replace(@"\", @"\\").Replace("(", @"\(").Replace(")", @"\)")).Append(") Tj T*\n");
                }
                pages.Add(content.Append("ET").ToString());
            }

            // One byte a character, so string lengths are the byte offsets.
            Encoding winAnsi = Encoding.GetEncoding("ISO-8859-1");
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>", width, height, 5 + 2 * i));
                objects.Add("<< /Length " + pages[i].Length + " >>\nstream\n" + pages[i] + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            foreach (string body in objects)
            {
                offsets.Add(pdf.Length);
                pdf.Append(offsets.Count).Append(" 0 obj\n").Append(body).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return winAnsi.GetBytes(pdf.ToString());
        }
    }
}
