// Stand-in de los componentes de los lectores de huellas: no hay dispositivo, cada captura
// devuelve valores fijos para que los proveedores de JalnoLia puedan correr.
using System;
using System.Net;
using System.Security;

namespace Dispositivos
{
    public class DispositivoBiometria
    {
        private const int DISPOSITIVO_CONECTADO = 1;

        public String Huella1 { get; private set; }
        public String Huella2 { get; private set; }
        public String Template { get; private set; }
        public String FOTO { get; private set; }
        public String FIRMA { get; private set; }
        public String BC2D { get; private set; }

        public int ValidarDispositivo()
        {
            return DISPOSITIVO_CONECTADO;
        }

        //La respuesta empieza con la seccion <1> (captura no cancelada) seguida de la trama recibida
        public SecureString Enrolar(SecureString trama)
        {
            Huella1 = "huella1";
            Huella2 = "huella2";
            Template = "template";
            FOTO = "foto";
            FIRMA = "firma";
            BC2D = "bc2d";
            return aSecure("<1>" + new NetworkCredential("", trama).Password);
        }

        public SecureString Autenticar_Ciudadano()
        {
            Template = "template";
            return aSecure("<1>");
        }

        private static SecureString aSecure(String mensaje)
        {
            SecureString mensajeSeguro = new SecureString();
            foreach (char c in mensaje)
                mensajeSeguro.AppendChar(c);
            return mensajeSeguro;
        }
    }
}
