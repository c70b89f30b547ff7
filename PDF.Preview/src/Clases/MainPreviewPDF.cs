/*
 * Receives a document's XML as escaped text, writes it to the issuer's origin folder as
 * numcpe_or.xml, and asks MainClientePDF to render the PDF from it. Returns the Base64 result or
 * an empty string. Main builds its own path set for its writes and logs, and MainClientePDF builds
 * another from the same number. The origin file is deleted whatever the outcome.
 */
using PDF.Preview.Helpers;
using System;
using System.IO;

namespace PDF.Preview.Clases
{
    public class MainPreviewPDF
    {
        #region "Privadas"

        private PDF.Preview.Helpers.RutaEmpresaGlobal _pathEmpresa;
        #endregion

        #region "Publicas"
        public PDF.Preview.Helpers.RutaEmpresaGlobal PathEmpresa
        {
            get { return _pathEmpresa; }
            set { _pathEmpresa = value; }
        }
        #endregion

        #region "Metodos"

        #endregion
        #region "Funciones"

        private string res = "";
        public string Main(string cadena, string numcpe, string plantilla)
        {
            res = "";
            // An invalid number returns the empty string before any file is written or logged,
            // since logging needs _pathEmpresa.
            if (!EsNumCpeValido(numcpe))
            {
                return res;
            }
            string[] elementos = numcpe.Split('-');
            _pathEmpresa = new RutaEmpresaGlobal(elementos[0]);
            try
            {
                // "&amp;" is replaced last so that "&amp;lt;" ends as "&lt;" rather than being
                // unescaped twice into "<".
                cadena = cadena.Replace("&lt;", "<");
                cadena = cadena.Replace("&gt;", ">");
                cadena = cadena.Replace("&amp;", "&");
                CreateDirectory(_pathEmpresa.ORIGEN);
                File.WriteAllText(_pathEmpresa.ORIGEN + numcpe + "_or.xml", cadena);
                var msg = "XML ORIGEN Recibido : " + numcpe + " | en " + _pathEmpresa.ORIGEN.Replace("C:\\PROYECTO_SYRITIA2100", "");
                txtLog(numcpe + "_" + msg);
                MainClientePDF cliente = new MainClientePDF();
                // MainClientePDF reads the origin file written above, so that write must come
                // first. An empty result leaves res empty.
                var result = cliente.Main(numcpe, plantilla);

                if (!string.IsNullOrEmpty(result))
                {
                    res = result;
                    txtLog(numcpe + "_Proceso de Generacion Pdf Completado, Retornando Cadena.");
                }

            }
            catch (Exception ex)
            {
                txtLog(numcpe + "_Error Generado al procesar PDF");
                txtLog(numcpe + "_Error Message : " + ex.Message);
                txtLog(numcpe + "_Error Exception : " + ex.InnerException?.ToString());
            }
            finally
            {
                // Runs on both success and failure so the received XML does not stay on disk.
                // File.Delete does not throw when the file is absent.
                File.Delete(_pathEmpresa.ORIGEN + numcpe + "_or.xml");
                File.Delete(_pathEmpresa.PathPDF + numcpe + "_or.xml");
            }

            return res;
        }

        private void CreateDirectory(string ruta)
        {
            if (!Directory.Exists(ruta))
            {
                Directory.CreateDirectory(ruta);
            }
        }

        private static bool EsNumCpeValido(string numcpe)
        {
            if (string.IsNullOrEmpty(numcpe) || numcpe.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            string ruc = numcpe.Split('-')[0];
            return ruc != "." && ruc != "..";
        }
        private void txtLog(string men)
        {
            string FechaHora = DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
            string[] parms = men.Split(new[] { '_' }, 2);
            CreateDirectory(PathEmpresa.LOGEmpresa);
            using (StreamWriter sw = new StreamWriter(PathEmpresa.LOGEmpresa + "log_" + parms[0] + ".txt", true, System.Text.Encoding.GetEncoding("ISO-8859-1")))
            {
                sw.WriteLine(FechaHora + "|" + parms[1]);
                sw.WriteLine("------------------------------------------------------------");
                sw.Close();
            }
        }

        #endregion
    }
}
