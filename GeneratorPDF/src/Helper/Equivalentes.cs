/*
 * Provides one shared instance whose lookup turns a unit-of-measure code from an input line into
 * the short label printed on the document, returning an empty string for any code it does not
 * list.
 */
namespace GeneratorPDF.Helper
{
    public sealed class Equivalentes
    {
        /// <summary>
        /// Created once when the type is initialized; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly Equivalentes instance = new Equivalentes();

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static Equivalentes()
        {
        }

        private Equivalentes()
        {
        }
        public static Equivalentes Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the sixteen listed codes, for example "KGM" gives
        /// "KG" and "BX" gives "CAJA"; an unlisted code, a lowercase variant or null falls through
        /// every case and returns the empty string.
        /// </summary>
        public string Get_Equivalente(string val) 
        {
            string resp = string.Empty;
            switch (val)
            {
                case "NIU":
                    resp = "UNI";
                    break;
                case "KGM":
                    resp = "KG";
                    break;
                case "MTR":
                    resp = "METRO";
                    break;
                case "BX":
                    resp = "CAJA";
                    break;
                case "PK":
                    resp = "PACK";
                    break;
                case "LTR":
                    resp = "LT";
                    break;
                case "GLL":
                    resp = "GLN";
                    break;
                case "CMT":
                    resp = "CM";
                    break;
                case "P4":
                    resp = "4 PACK";
                    break;
                case "KT":
                    resp = "KIT";
                    break;
                case "CNP":
                    resp = "PQ100";
                    break;
                case "MTQ":
                    resp = "M3";
                    break;
                case "RO":
                    resp = "ROLL";
                    break;
                case "BG":
                    resp = "BOLSA";
                    break;
                case "MTK":
                    resp = "M2";
                    break;
                   case "HUR":
                        resp = "HORA";
                    break;
            }
            return resp;
        }
    }
}
