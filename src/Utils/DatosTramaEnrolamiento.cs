/*
 * Holds an enrolment reply and joins nine of its fields with "|". hashDLLProveedor and nombreHost
 * are left out.
 */
namespace JalnoLia.Utils
{
    public struct DatosTramaEnrolamiento
    {
        public string respuestaProveedor;
        public string templateHuella;
        public string huella1;
        public string huella2;
        public string firma;
        public string bc2d;
        public string foto;
        public string hashDLLProveedor;
        public string MAC; // MAC ADDRESS
        public string IP; // IP MAQUINA
        public string nombreHost;


        internal string generarTramaEnrolamiento()
        {

            // IP comes before MAC here, the reverse of the authentication frame. firma follows
            // foto although it is declared first. Any parser must split on exactly this order.
            return respuestaProveedor + Constantes.PIPE + templateHuella + Constantes.PIPE + huella1 + Constantes.PIPE + huella2 +
                Constantes.PIPE + bc2d + Constantes.PIPE + foto + Constantes.PIPE + firma + Constantes.PIPE + IP + Constantes.PIPE + MAC;
        }
    }
}
