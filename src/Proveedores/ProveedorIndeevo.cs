/*
 * Wraps IND003RUNT.BiometriaIND as a Proveedor in the same way as the other providers. Calls are
 * forwarded with SecureUtils conversions, and the capture results plus a SHA-1 hash of the
 * component's assembly are copied back after each call.
 */
using System;
using System.Security;

namespace JalnoLia.Proveedores
{
    public class ProveedorIndeevo : Proveedor
    {
        private IND003RUNT.BiometriaIND indeevo;
        public ProveedorIndeevo()
        {
            try
            {
                indeevo = new IND003RUNT.BiometriaIND();
            }
            catch (Exception e)
            {
                // The original exception is replaced by this fixed message, which the
                // ActiveXRuntImpl constructor catches and discards.
                throw new Exception("Error al instanciar Indeevo");
            }
        }

        public override string Enrolar(string trama)
        {
            String respuestaEnrolar = Utils.SecureUtils.FromSecure(indeevo.Enrolar(Utils.SecureUtils.ToSecure(trama)));
            // Copied after the component returns, so these fields reflect the enrolment just
            // performed.
            _Huella1 = indeevo.Huella1;
            _Huella2 = indeevo.Huella2;
            _Template = indeevo.Template;
            _FOTO = indeevo.FOTO;
            _FIRMA = indeevo.FIRMA;
            _BC2D = indeevo.BC2D;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(indeevo.GetType());
            return respuestaEnrolar;
        }

        public override string Autenticar_Ciudadano()
        {
            String respuestaAutenticar = Utils.SecureUtils.FromSecure(indeevo.Autenticar_Ciudadano());
            // Only _Template and _HASHDLL change on authentication; fingerprint, photo, signature
            // and BC2D keep earlier values.
            _Template = indeevo.Template;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(indeevo.GetType());
            return respuestaAutenticar;
        }

        public override bool ValidarDispositivo()
        {
            try
            {
                // Any status other than DISPOSITIVO_CONECTADO, or an exception from the component,
                // yields false.
                int dispositivo = indeevo.ValidarDispositivo();
                return dispositivo == DISPOSITIVO_CONECTADO;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
