/*
 * Small replacement for Zen.Barcode, which no registry reachable here serves, with only the
 * members that MainGenPdfXslt calls: a Code 128 barcode drawn through ZXing.Net.
 */
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace Zen.Barcode
{
    public static class BarcodeDrawFactory
    {
        public static Code128BarcodeDraw Code128WithChecksum { get; } = new Code128BarcodeDraw();
    }

    public class Code128BarcodeDraw
    {
        /// <summary>The barcode of text, maxBarHeight pixels high and one pixel a module wide.</summary>
        public Image Draw(string text, int maxBarHeight)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Height = maxBarHeight, Margin = 0 }
            };
            return writer.Write(text);
        }
    }
}
