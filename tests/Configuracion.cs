using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ServicioLlave;
using Xunit;

//Las pruebas escriben el mismo https-config.xml junto a JalnoLia.dll: no corren en paralelo
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalnoLia.Tests
{
    static class Configuracion
    {
        public static readonly string Carpeta = Path.GetDirectoryName(new Uri(typeof(ActiveXRuntImpl).Assembly.CodeBase).LocalPath);

        //Stand-in del servicio de llaves en un puerto libre de 127.0.0.1
        public static readonly ServicioLlaveRUNT Servicio = new ServicioLlaveRUNT();
        /// <summary>
        /// This must stay below Servicio, because static field initializers run in text order and
        /// iniciarServicio calls Servicio.iniciar.
        /// </summary>
        private static readonly string urlServicio = iniciarServicio();

        private static string iniciarServicio()
        {
            // Port 0 lets the operating system pick an unused port. The listener is then stopped
            // so that HttpListener can bind that port.
            var puertoLibre = new TcpListener(IPAddress.Loopback, 0);
            puertoLibre.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)puertoLibre.LocalEndpoint).Port + "/GenerarLlave";
            puertoLibre.Stop();
            Servicio.iniciar(url);
            return url;
        }

        public static void escribirConServicio(string idProveedor)
        {
            escribir("<idProveedor><id>" + idProveedor + "</id></idProveedor><llaveRunt><url>" + urlServicio + "</url></llaveRunt>");
        }

        /// <summary>
        /// Each call replaces the whole file. The sections go inside &lt;config&gt; exactly as
        /// given, with no escaping.
        /// </summary>
        public static void escribir(string secciones)
        {
            File.WriteAllText(Path.Combine(Carpeta, "https-config.xml"), "<config>" + secciones + "</config>");
        }
    }
}
