using System;

namespace JalnoLia.Utils
{
    //Modelo de Respuesta del Web Service de Generar AES
    public class LlaveRUNTResponse
    {
        /// <summary>
        /// Public field names must match the JSON keys exactly.
        /// </summary>
        public String id;
        public String llaveAes;
        public String codigoResultado;
        public String severidad;
    }
}
