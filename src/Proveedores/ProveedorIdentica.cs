/*
 * Wraps the IDRUNT.Biometria component as a Proveedor. Enrolment and authentication pass through
 * to it, converting strings to and from the secure form SecureUtils handles. Afterwards the
 * component's capture results are copied into this object, together with a SHA-1 hash of the
 * component's assembly. ValidarDispositivo reduces the component's status code to true or false.
 */
using System;
using System.Security;

namespace JalnoLia.Proveedores
{
    public class ProveedorIdentica : Proveedor
    {
        private IDRUNT.Biometria identica;

        public ProveedorIdentica()
        {
            try
            {
                identica = new IDRUNT.Biometria();
            }
            catch (Exception e)
            {
                // The original exception is dropped; this fixed message is what the
                // ActiveXRuntImpl constructor catches and discards.
                throw new Exception("Error al instanciar Identica");
            }
        }

        public override string Enrolar(string trama)
        {
            String respuestaEnrolar = JalnoLia.Utils.SecureUtils.FromSecure(identica.Enrolar(JalnoLia.Utils.SecureUtils.ToSecure(trama)));
            // Read only after Enrolar returns, so these fields hold the results of this capture.
            _Huella1 = identica.Huella1;
            _Huella2 = identica.Huella2;
            _Template = identica.Template;
            _FOTO = identica.FOTO;
            _FIRMA = identica.FIRMA;
            _BC2D = identica.BC2D;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(identica.GetType());
            return respuestaEnrolar;
        }

        public override string Autenticar_Ciudadano()
        {
            // Authentication refreshes only _Template and _HASHDLL; the other capture fields keep
            // whatever an earlier Enrolar set.
            String respuestaAutenticar = JalnoLia.Utils.SecureUtils.FromSecure(identica.Autenticar_Ciudadano());
            _Template = identica.Template;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(identica.GetType());
            return respuestaAutenticar;
        }

        public override bool ValidarDispositivo()
        {
            try
            {
                // Any code other than DISPOSITIVO_CONECTADO, or any exception from the component,
                // counts as no usable device.
                int dispositivo = identica.ValidarDispositivo();
                return dispositivo == DISPOSITIVO_CONECTADO;
            }
            catch (Exception e)
            {
                return false;
            }
            
        }
    }
}
