/*
 * Validates an incoming enrollment frame and builds the encoded responses sent back after
 * enrollment or citizen authentication. Both builders run the provider operation first and throw
 * if its answer marks a cancellation. Only then do they read the capture values the provider
 * holds, since that call is what fills them. Those values, plus the host IP, MAC and name, go into
 * a frame object whose serialized text is AES-encrypted with the key from the RUNT key response.
 * The key's id, the pipe constant and the ciphertext are joined and Base64-encoded as the result.
 */
using System;
using JalnoLia.Proveedores;
using JalnoLia.Utils;
using JalnoLia.Utils.Excepciones;

namespace JalnoLia
{
    public class JalnoLiaUtils
    {
        /// <summary>
        /// The parser either returns a filled structure or throws JalnoLiaException, so every value
        /// that comes back here is marked valid.
        /// </summary>
        public static EstructuraEnrolamiento validarTramaEnrolamiento(string trama)
        {
            var datos = obtenerDatosTramaEnrolamiento(trama);
            if (!ReferenceEquals(datos, null))
            {
                datos.tramaValida = true;
            }
            return datos;
        }

        public static bool validarRespuestaLlaveRUNT(LlaveRUNTResponse respuestaLlave) {
            // This is a case-sensitive literal comparison, so a null or differently spelled result
            // code gives false.
            if ("Exitoso".Equals(respuestaLlave.codigoResultado)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends the structure's TramaFuncion to the provider, and keeps the provider's own answer
        /// text inside the encrypted frame alongside the captures.
        /// </summary>
        public static string construirRespuestaEnrolamiento(Proveedor proveedor, EstructuraEnrolamiento estructuraEnrolamiento, LlaveRUNTResponse llaveRUNT) {
            //Validar respuesta de proveedor
            string respuestaProveedor = proveedor.Enrolar(estructuraEnrolamiento.TramaFuncion);
            // This check runs before any capture property is read, so a cancelled enrollment
            // throws without building or encrypting anything.
            if (validarRespuestaCancelada(respuestaProveedor)) {
                throw new JalnoLiaException(MensajesError.ERROR_OPERACION_CANCELADA);
            }
            
            var FIRMA = proveedor.FIRMA;
            var BC2D = proveedor.BC2D;
            var FOTO = proveedor.FOTO;
            var Huella1 = proveedor.Huella1;
            var Huella2 = proveedor.Huella2;
            var Template = proveedor.Template;
            var HASHDLL = proveedor.HASHDLL;
            //se obtiene el host
            HostUtils hostUtils = new HostUtils();
            var datosTramaEnrolamiento = new DatosTramaEnrolamiento()
            {
                respuestaProveedor = respuestaProveedor,
                templateHuella = Template,
                huella1 = Huella1,
                huella2 = Huella2,
                foto = FOTO,
                firma = FIRMA,
                bc2d=BC2D, 
                hashDLLProveedor = HASHDLL ,
                IP = hostUtils.getIPHost(),
                MAC = hostUtils.getMACHost(),
                nombreHost = hostUtils.getNombreHost()
            };
            //Se genera la trama para encriptar
            var tramaEncriptar = datosTramaEnrolamiento.generarTramaEnrolamiento();

            //se encripta la trama usando la llave aes generada por el runt
            var cifrador = new CifradoAes();
            // The same key response supplies both the AES key and the id that is put in clear
            // ahead of the ciphertext.
            var llaveAes = llaveRUNT.llaveAes;
            var tramaEncriptada = cifrador.cifrar(tramaEncriptar, llaveAes);

            //Se arma la trama 

            var respuestaAuxAes = llaveRUNT.id + Constantes.PIPE + tramaEncriptada;
            return ConvertUtils.encodeBase64(respuestaAuxAes);
        }

        /// <summary>
        /// Follows the same pipeline as enrollment, but sends no frame to the provider and takes
        /// only the fingerprint template and the DLL hash from it.
        /// </summary>
        public static string construirRespuestaAutenticacion(Proveedor proveedor, LlaveRUNTResponse llaveRUNT) {
            string respuestaProveedor = proveedor.Autenticar_Ciudadano();
            if (validarRespuestaCancelada(respuestaProveedor)) {
                throw new JalnoLiaException(MensajesError.ERROR_OPERACION_CANCELADA);
            }
            
            var Template = proveedor.Template;
            var HASHDLL = proveedor.HASHDLL;
            //se obtiene el host
            var hostUtils = new HostUtils();
            var datosTramaAutenticacion = new DatosTramaAutenticacion()
            {
                respuestaProveedor = respuestaProveedor,
                templateHuella = Template,
                hashDLLProveedor = HASHDLL,
                IP = hostUtils.getIPHost(),
                MAC = hostUtils.getMACHost(),
                nombreHost = hostUtils.getNombreHost()
            };
            //Se genera la trama para encriptar
            var tramaEncriptar = datosTramaAutenticacion.generarTramaAutenticacion();

            //se encripta la trama usando la llave aes generada por el runt
            var cifrador = new CifradoAes();
            var llaveAes = llaveRUNT.llaveAes;
            var tramaEncriptada = cifrador.cifrar(tramaEncriptar, llaveAes);

            //Se arma la trama 
            var respuestaAuxAes = llaveRUNT.id + Constantes.PIPE + tramaEncriptada;
            return ConvertUtils.encodeBase64(respuestaAuxAes);
        }

        /// <summary>
        /// The frame is split on Constantes.Sep and only the odd positions 1, 3, 5, 7 and 9 are
        /// read, so at least ten parts are needed. A null frame or too few parts are wrapped in a
        /// JalnoLiaException.
        /// </summary>
        private static EstructuraEnrolamiento obtenerDatosTramaEnrolamiento(string trama) {
            try
            {
                var campos = trama.Split(Constantes.Sep);
                EstructuraEnrolamiento respuestaEstructura = new EstructuraEnrolamiento {
                    biograficos = campos[1],
                    firma = campos[3],
                    foto = campos[5],
                    huellas = campos[7],
                    tokenRunt = campos[9]
                };
                return respuestaEstructura;
            }
            catch (Exception e)
            {
                throw new JalnoLiaException(MensajesError.ERROR_OBTENIENDO_DATOS_TRAMA, e);
            }
        }

        /// <summary>
        /// Looks only at the second character of the answer: for "10" it is "0", so the operation
        /// counts as cancelled, while "11" does not. An answer shorter than two characters, or a
        /// null one, throws here rather than returning false.
        /// </summary>
        private static bool validarRespuestaCancelada(string rtaValidar) {
            if (rtaValidar.Substring(0, 2).Substring(1).Equals("0"))
            {
                return true;
            }
            return false;
        }
    }
}
