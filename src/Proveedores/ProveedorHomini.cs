/*
 * Adapts the BiometriaHOM component to the Proveedor base. Each operation calls the component and
 * turns its secure-string answer into plain text. It then copies the capture results into the
 * inherited fields and stores a SHA-1 value computed from the component's type. The fields persist
 * between calls, so authentication refreshes only the template and the hash and leaves earlier
 * enrollment captures in place.
 */
using System;
using System.Security;
using JalnoLia.Proveedores;
using JalnoLia.Utils;
using HOM001RUNT;

namespace JalnoLia.Proveedores
{
    public class ProveedorHomini : Proveedor
    {
        private BiometriaHOM homini;

        public ProveedorHomini()
        {
             try
            {
                homini = new BiometriaHOM();
            }
            catch (Exception)
            {
                // Any construction failure becomes a plain Exception with this fixed message, and
                // the original exception is not attached.
                throw new Exception("Error al instanciar Homini");
            }
        }

        public override string Enrolar(string trama)
        {
            // The frame goes in, and the response comes back, through SecureUtils conversions; the
            // capture fields are read only after the call returns.
            string rtaProveedor = SecureUtils.FromSecure(homini.Enrolar(SecureUtils.ToSecure(trama)));
            _Huella1 = homini.Huella1;
            _Huella2 = homini.Huella2;
            _Template = homini.Template;
            _FOTO = homini.FOTO;
            _FIRMA = homini.FIRMA;
            _BC2D = homini.BC2D;
            _HASHDLL = SecureUtils.getHashSHA1Assembly(homini.GetType());
            return rtaProveedor;
        }

        public override string Autenticar_Ciudadano()
        {
            string rtaProveedor = SecureUtils.FromSecure(homini.Autenticar_Ciudadano());
            _Template = homini.Template;
            _HASHDLL = SecureUtils.getHashSHA1Assembly(homini.GetType());
            return rtaProveedor;
        }

        public override bool ValidarDispositivo()
        {
            try
            {
                // Any failure while querying the device counts as not connected.
                int codigo = homini.ValidarDispositivo();
                return (codigo == DISPOSITIVO_CONECTADO);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
