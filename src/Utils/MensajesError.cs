/*
 * Holds the Spanish error texts that other classes return as reply strings or place in exception
 * messages. Examples are TRAMA_NO_VALIDA from ActiveXRuntImpl and the certificate and config
 * messages CertificadoUtils wraps. The fields are static but not readonly, so any code can
 * reassign them at run time.
 */
using System;

namespace JalnoLia.Utils
{
    public class MensajesError
    {
        public static String TRAMA_NO_VALIDA                    = "La trama enviada no es válida para realizar la operación solicitada";
        public static String ERROR_OBTENCION_CERTIFICADO        = "Ocurrio un error al obtener el certificado digital con la llave pública";
        public static String ERROR_OBTENCION_HTTPS_CONFIG       = "Ocurrio un error al obtener la parametrización del archivo https-config";
        public static String ERROR_VALIDACION_FIRMA             = "Ocurrió un error al hacer la validación de la firma del HMAC";
        public static String ERROR_CIFRANDO_MENSAJE             = "Ocurrió un error al cifrar el mensaje de respuesta";
        public static String ERROR_OBTENIENDO_DATOS_TRAMA       = "Ocurrió un error al obtener los datos de la trama para ejecutar la función";
        public static String ERROR_CONSTRUYENDO_TRAMA_AUTENTICACION = "Ocurrió un error al construir la trama de respuesta de autenticación";
        public static String ERROR_CONSTRUYENDO_TRAMA_ENROLAMIENTO  = "Ocurrió un error al construir la trama de respuesta de enrolamiento";
        public static String ERROR_OBTENCION_IDPROVEEDOR_CONFIG = "Ocurrio un error al obtener la parametrización del id el proveedor desde el archivo https-config";
        public static String ERROR_OPERACION_CANCELADA = "La operación de captura fue cancelada";
    }
}
