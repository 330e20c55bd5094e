/*
 * Holds the fields of an authentication reply and joins four of them with "|", in the order
 * provider reply, template, MAC and IP. hashDLLProveedor and nombreHost are left out.
 */
namespace JalnoLia.Utils
{
    public struct DatosTramaAutenticacion
    {
        public string respuestaProveedor;
        public string templateHuella;
        public string hashDLLProveedor;
        public string MAC; // MAC ADDRESS
        public string IP; // IP MAQUINA
        public string nombreHost;


        internal string generarTramaAutenticacion()
        {

            // A null field joins as empty, so a null template gives "R||M|I".
            return respuestaProveedor+ Constantes.PIPE + templateHuella
                + Constantes.PIPE + MAC + Constantes.PIPE + IP;
        }
    }
}
