/*
 * Adapts KDC004RUNT.BiometriaKDC to Proveedor. Strings cross the component boundary through
 * SecureUtils, and each operation ends by copying the component's result fields and a SHA-1 hash
 * of its assembly into this object.
 */
using System;
using System.Security;

namespace JalnoLia.Proveedores
{
    public class ProveedorKeystone : Proveedor
    {
        private KDC004RUNT.BiometriaKDC keystone;

        public ProveedorKeystone()
        {
            try
            {
                keystone = new KDC004RUNT.BiometriaKDC();
            }
            catch (Exception e)
            {
                // The underlying exception is discarded; only this fixed message reaches the
                // ActiveXRuntImpl constructor, which swallows it.
                throw new Exception("Error al instanciar Keystone");
            }
        }

        public override string Enrolar(string trama)
        {
            String respuestaEnrolar = Utils.SecureUtils.FromSecure(keystone.Enrolar(Utils.SecureUtils.ToSecure(trama)));
            // The component is read after Enrolar finishes, so these fields hold this enrolment's
            // capture.
            _Huella1 = keystone.Huella1;
            _Huella2 = keystone.Huella2;
            _Template = keystone.Template;
            _FOTO = keystone.FOTO;
            _FIRMA = keystone.FIRMA;
            _BC2D = keystone.BC2D;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(keystone.GetType());
            return respuestaEnrolar;
        }

        public override string Autenticar_Ciudadano()
        {
            String respuestaAutenticar = Utils.SecureUtils.FromSecure(keystone.Autenticar_Ciudadano());
            // Authentication updates only _Template and _HASHDLL; the other fields stay as the
            // last Enrolar left them.
            _Template = keystone.Template;
            _HASHDLL = Utils.SecureUtils.getHashSHA1Assembly(keystone.GetType());
            return respuestaAutenticar;
        }

        public override bool ValidarDispositivo()
        {
            try
            {
                // A status other than DISPOSITIVO_CONECTADO, or any exception, means the device is
                // treated as unavailable.
                int dispositivo = keystone.ValidarDispositivo();
                return dispositivo == DISPOSITIVO_CONECTADO;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
