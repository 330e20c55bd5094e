/*
 * Defines the abstract base for a provider: derived classes implement enrolment, citizen
 * authentication and device validation, and hold their results in seven protected string slots.
 * Each slot starts as "FAIL". Each getter hands its value out once and then clears it. A value can
 * therefore be read only once before a derived class must store it again.
 */
using System;

namespace JalnoLia.Proveedores
{
    public abstract class Proveedor
    {
        /// <summary>
        /// Static, so one value is shared by every derived class rather than held per instance.
        /// </summary>
        protected static int DISPOSITIVO_CONECTADO = 1;

        /// <summary>
        /// Because every slot starts at "FAIL", a getter read before a derived class stores
        /// anything returns "FAIL" rather than "0".
        /// </summary>
        protected String _Template = "FAIL";
        protected String _Huella1 = "FAIL";
        protected String _Huella2 = "FAIL";
        protected String _BC2D = "FAIL";
        protected String _FOTO = "FAIL";
        protected String _FIRMA = "FAIL";
        protected String _HASHDLL = "FAIL";

        /// <summary>
        /// Returned by every getter in place of a null or empty slot. For example, two reads of an
        /// untouched Template give "FAIL" and then "0".
        /// </summary>
        private string VACIO = "0";

        public string Template
        {
            get
            {
                // The value is copied before the slot is cleared so that the caller still gets it.
                // After this read the slot holds "", so the next read yields VACIO unless a new
                // value is stored first.
                String aux = this._Template;
                this._Template = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
            
        }
        public string Huella1
        {
            get
            {
                String aux = this._Huella1;
                this._Huella1 = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
            
        }
        public string Huella2
        {
            get
            {
                String aux = this._Huella2;
                this._Huella2 = "";
                if(String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
        }
        public string BC2D
        {
            get
            {
                String aux = this._BC2D;
                this._BC2D = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
        }
        public string FOTO
        {
            get
            {
                String aux = this._FOTO;
                this._FOTO = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
        }
        public string FIRMA
        {
            get
            {
                String aux = this._FIRMA;
                this._FIRMA = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
        }
        public string HASHDLL
        {
            get
            {
                String aux = this._HASHDLL;
                this._HASHDLL = "";
                if (String.IsNullOrEmpty(aux) || aux.Equals(""))
                {
                    return this.VACIO;
                }
                return aux;
            }
        }

        /// <summary>
        /// Takes the input frame as a string and returns a string. The format of both is left to
        /// each derived class.
        /// </summary>
        public abstract String Enrolar(String trama);
        public abstract String Autenticar_Ciudadano();
        public abstract Boolean ValidarDispositivo();
    }
}
