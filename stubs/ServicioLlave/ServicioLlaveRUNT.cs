// Stand-in del servicio de llaves AES (GenerarLlave) al que llama ClientLlaveRUNTRest: no es el
// servicio real. Por cada POST con idActivex no vacio emite una llave AES de 256 bits nueva.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Threading;
using JalnoLia.Utils;

namespace ServicioLlave
{
    //Cuerpo que envia ClientLlaveRUNTRest.obtenerLlaveAES
    public class SolicitudLlave
    {
        public String idActivex;
        public String sha256;
    }

    public class ServicioLlaveRUNT
    {
        //Llaves emitidas por id, como las guarda el servicio para leer despues las respuestas
        public readonly ConcurrentDictionary<String, String> llaves = new ConcurrentDictionary<String, String>();
        private readonly HttpListener listener = new HttpListener();

        static void Main(string[] args)
        {
            String url = args.Length > 0 ? args[0] : CertificadoUtils.obtenerUrl("llaveRunt");
            new ServicioLlaveRUNT().iniciar(url);
            Console.WriteLine("Servicio de llaves escuchando en " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        public void iniciar(String url)
        {
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            new Thread(atender) { IsBackground = true }.Start();
        }

        private void atender()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto = listener.GetContext();
                var solicitud = (SolicitudLlave)new DataContractJsonSerializer(typeof(SolicitudLlave)).ReadObject(contexto.Request.InputStream);
                contexto.Response.ContentType = "application/json";
                new DataContractJsonSerializer(typeof(LlaveRUNTResponse)).WriteObject(contexto.Response.OutputStream, generarLlave(solicitud.idActivex));
                contexto.Response.Close();
            }
        }

        private LlaveRUNTResponse generarLlave(String idActivex)
        {
            if (String.IsNullOrEmpty(idActivex))
            {
                return new LlaveRUNTResponse { codigoResultado = "Rechazado", severidad = "ERROR" };
            }
            byte[] llave = new byte[32];
            using (var generador = RandomNumberGenerator.Create())
            {
                generador.GetBytes(llave);
            }
            var respuesta = new LlaveRUNTResponse { id = Guid.NewGuid().ToString("N"), llaveAes = Convert.ToBase64String(llave), codigoResultado = "Exitoso", severidad = "INFO" };
            llaves[respuesta.id] = respuesta.llaveAes;
            Console.WriteLine(respuesta.id + " " + respuesta.llaveAes);
            return respuesta;
        }
    }
}
