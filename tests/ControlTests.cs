/*
 * Tests ActiveXRuntImpl and the JalnoLiaUtils builders behind it. Responses are Base64 of
 * "id|ciphertext", and descifrarRespuesta opens them with the AES key for that id. Tests that go
 * through the control first call Configuracion.escribirConServicio, so the key comes from the
 * in-process service's llaves map. Other tests build a LlaveRUNTResponse by hand and call the
 * builders with ProveedorPrueba or a subclass. Configuracion and the service are static and
 * shared, so every test reconfigures before use.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using JalnoLia.Proveedores;
using JalnoLia.Utils;
using JalnoLia.Utils.Excepciones;
using Xunit;

namespace JalnoLia.Tests
{
    public class ControlTests
    {
        private static readonly Encoding iso = Encoding.GetEncoding("ISO-8859-1");
        /// <summary>
        /// Gives the IP and MAC that the control appends to its responses.
        /// </summary>
        private static readonly HostUtils host = new HostUtils();

        //Base64 de "id|cifrado" a los campos del texto plano, con la llave AES del id (IV en ceros)
        private static string[] descifrarRespuesta(string respuesta, Func<string, string> llaveDe)
        {
            // Only the first '|' matters here: partes[0] is the key id and partes[1] is the Base64
            // ciphertext.
            string[] partes = iso.GetString(Convert.FromBase64String(respuesta)).Split('|');
            byte[] cifrado = Convert.FromBase64String(partes[1]);
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(llaveDe(partes[0]));
                // Aes.Create defaults to CBC with PKCS7 padding, and the zero IV must match the
                // encrypting side. A wrong key or IV usually throws on padding rather than
                // returning garbage.
                aes.IV = new byte[16];
                // The plaintext fields are split on '|', so a field that contains '|' would show
                // up as extra fields.
                return iso.GetString(aes.CreateDecryptor().TransformFinalBlock(cifrado, 0, cifrado.Length)).Split('|');
            }
        }

        private static string[] descifrarConServicio(string respuesta)
        {
            // Throws KeyNotFoundException if the response's id was not issued by the shared
            // service.
            return descifrarRespuesta(respuesta, id => Configuracion.Servicio.llaves[id]);
        }

        [Fact]
        public void Enrolar_respondeLaCapturaCifradaConLaLlaveDelServicio_yRechazaTokenVacio()
        {
            Configuracion.escribirConServicio("1");
            var control = new ActiveXRuntImpl();
            // Five <...> sections in ISO-8859-1, then Base64. The last section is the token.
            string trama = Convert.ToBase64String(iso.GetBytes("<Juan Pérez><firma><foto><huellas><token>"));
            // Expected order: the data sections without the token and prefixed with <1>, then the
            // six provider captures, then IP and MAC.
            Assert.Equal(new[] { "<1><Juan Pérez><firma><foto><huellas>", "template", "huella1", "huella2", "bc2d", "foto", "firma", host.getIPHost(), host.getMACHost() },
                descifrarConServicio(control.Enrolar(trama)));
            // An empty token section gives the TRAMA_NO_VALIDA text as a plain string, not
            // encrypted.
            Assert.Equal(MensajesError.TRAMA_NO_VALIDA, control.Enrolar(Convert.ToBase64String(iso.GetBytes("<a><b><c><d><>"))));
        }

        [Fact]
        public void CifradoAes_descifraElTextoConAcentos()
        {
            string llave = Convert.ToBase64String(new byte[32]);
            var cifrador = new CifradoAes();
            // é checks that the non-ASCII character survives cifrar followed by
            // verificarCifradoAES.
            Assert.True(cifrador.verificarCifradoAES("Juan Pérez", cifrador.cifrar("Juan Pérez", llave), llave));
        }

        [Fact]
        public void Autenticar_Ciudadano_respondeElTemplateCifrado_yRechazaTokenVacio()
        {
            Configuracion.escribirConServicio("2");
            var control = new ActiveXRuntImpl();
            // Authentication puts MAC before IP, the reverse of the order in enrolment.
            Assert.Equal(new[] { "<1>", "template", host.getMACHost(), host.getIPHost() }, descifrarConServicio(control.Autenticar_Ciudadano("token")));
            Assert.Equal(MensajesError.TRAMA_NO_VALIDA, control.Autenticar_Ciudadano(""));
        }

        [Fact]
        public void ClientLlaveRUNTRest_Main_imprimeLaLlaveDelServicio()
        {
            Configuracion.escribirConServicio("1");
            var salida = new StringWriter();
            var consola = Console.Out;
            Console.SetOut(salida);
            try
            {
                // Main is private, static and parameterless, so it is invoked by reflection with
                // null arguments.
                typeof(ClientLlaveRUNTRest).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            finally
            {
                // Restored in finally so that a failing Main does not leave later tests writing
                // into the StringWriter.
                Console.SetOut(consola);
            }
            //El stand-in, en este mismo proceso, imprime antes su linea "id llave"
            string[] lineas = salida.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(lineas[2] + " " + lineas[3], lineas[0]);
            Assert.Equal("Exitoso", lineas[1]);
            Assert.Equal(Configuracion.Servicio.llaves[lineas[2]], lineas[3]);
            Assert.Equal("INFO", lineas[4]);
        }

        [Fact]
        public void Enrolar_tramaConMenosDeCincoSecciones_respondeErrorYLoGuardaEnExepcion()
        {
            Configuracion.escribirConServicio("1");
            var control = new ActiveXRuntImpl();
            // With four sections the control returns ERROR_OBTENIENDO_DATOS_TRAMA and also stores
            // it in Exepcion.
            Assert.Equal(MensajesError.ERROR_OBTENIENDO_DATOS_TRAMA, control.Enrolar(Convert.ToBase64String(iso.GetBytes("<a><b><c><d>"))));
            Assert.Equal(MensajesError.ERROR_OBTENIENDO_DATOS_TRAMA, control.Exepcion);
        }

        /// <summary>
        /// Both overrides return "10", whose second character is '0'. That is the case the test
        /// below expects to be treated as cancelled.
        /// </summary>
        private class ProveedorCancelado : ProveedorPrueba
        {
            public override string Enrolar(string trama) { return "10"; }
            public override string Autenticar_Ciudadano() { return "10"; }
        }

        [Fact]
        public void respuestaDelProveedorConSegundoCaracterCero_esOperacionCancelada()
        {
            var llave = new LlaveRUNTResponse { id = "1", llaveAes = Convert.ToBase64String(new byte[32]) };
            // Both builders must throw JalnoLiaException carrying ERROR_OPERACION_CANCELADA
            // instead of returning a response.
            var enrolar = Assert.Throws<JalnoLiaException>(() => JalnoLiaUtils.construirRespuestaEnrolamiento(new ProveedorCancelado(), new EstructuraEnrolamiento(), llave));
            var autenticar = Assert.Throws<JalnoLiaException>(() => JalnoLiaUtils.construirRespuestaAutenticacion(new ProveedorCancelado(), llave));
            Assert.Equal(MensajesError.ERROR_OPERACION_CANCELADA, enrolar.Message);
            Assert.Equal(MensajesError.ERROR_OPERACION_CANCELADA, autenticar.Message);
        }

        [Fact]
        public void capturasDelProveedor_seEntreganUnaVez_yDespuesCero()
        {
            var proveedor = new ProveedorPrueba();
            // The call fills the captures. Each getter then returns its value once and "0" on
            // every later read, while FOTO is already "0".
            proveedor.Enrolar("");
            Func<string>[] capturas = { () => proveedor.Template, () => proveedor.Huella1, () => proveedor.Huella2, () => proveedor.BC2D, () => proveedor.FIRMA, () => proveedor.HASHDLL };
            foreach (var captura in capturas)
            {
                Assert.NotEqual("0", captura());
                Assert.Equal("0", captura());
            }
            Assert.Equal("0", proveedor.FOTO);
        }

        [Fact]
        public void ProveedorPrueba_construyeLaRespuestaDeEnrolamiento()
        {
            byte[] llave = new byte[32];
            // The fixed seed 7 makes the key the same on every run.
            new Random(7).NextBytes(llave);
            var llaveRUNT = new LlaveRUNTResponse { id = "42", llaveAes = Convert.ToBase64String(llave) };
            // The lookup only knows id "42". Any other id gives a null key, and converting it
            // throws, so the test also checks the id.
            string[] campos = descifrarRespuesta(JalnoLiaUtils.construirRespuestaEnrolamiento(new ProveedorPrueba(), new EstructuraEnrolamiento(), llaveRUNT), id => id == "42" ? llaveRUNT.llaveAes : null);
            Assert.Equal(9, campos.Length);
            Assert.StartsWith("<1><10000000001><Juan>", campos[0]);
            // Field 5 is the photo, which ProveedorPrueba leaves as "0".
            Assert.Equal("0", campos[5]);
        }
    }
}
