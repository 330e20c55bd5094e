/*
 * Exposes a COM object with two entry points, Enrolar and Autenticar_Ciudadano. Each one gets an
 * AES key response for a token through ClientLlaveRUNTRest, checks it, and passes the chosen
 * biometric provider to JalnoLiaUtils to build the reply string. The constructor picks that
 * provider once, from the id in https-config.xml, and keeps it only if its device check passes, so
 * proveedor can stay null. Every failure is returned as message text rather than thrown, and the
 * latest message is kept in exepcion, readable through Exepcion. The class also answers
 * IObjectSafety queries and writes registry entries on COM registration.
 */
using JalnoLia.Proveedores;
using JalnoLia.Utils;
using JalnoLia.Utils.Excepciones;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JalnoLia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class ActiveXRuntImpl : ActiveXRunt, IObjectSafety
    {
        /// <summary>
        /// Set only by the constructor. It stays null when the id matches no case or the device
        /// check fails or throws, and is then passed as it is to the JalnoLiaUtils builders.
        /// </summary>
        private Proveedor proveedor;

        /// <summary>
        /// Holds the last error message from the constructor or from either operation. It is never
        /// cleared, so after a success it can still hold an earlier error.
        /// </summary>
        private String exepcion = "";

        /// <summary>
        /// Bit flags combined with OR in GetInterfaceSafetyOptions; together they give 0x3.
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        private const int S_OK = 0;
                
        public ActiveXRuntImpl()
        {
            // obtenerIdProveedor throws CertificadoDigitalException when the file cannot be read,
            // and Convert.ToInt32 throws on non-numeric text such as NOT_FOUND. Either one lands
            // in the outer catch, which stores the message and leaves proveedor unset.
            try
            {
                //Nuevo metodo: proveedor seleccionado a partir del id propuesto en el archivo https-config.xml
                int IDPROPUESTO = System.Convert.ToInt32(CertificadoUtils.obtenerIdProveedor());

                // Ids 1 to 4 select Identica, Homini, Indeevo and Keystone in that order; any
                // other value leaves the switch with no provider.
                switch (IDPROPUESTO)
                {
                    case 1:
                        // A provider constructor exception or a false device check is swallowed
                        // here, so the case ends at the following break with proveedor unset. The
                        // inner break only leaves the switch a step earlier.
                        try
                        {
                            ProveedorIdentica identica = new ProveedorIdentica();
                            if (identica.ValidarDispositivo())
                            {
                                this.proveedor = identica;
                                break;
                            }
                        }
                        catch (Exception e) { }
                        break;
                    // Same pattern as case 1: the object is kept only if ValidarDispositivo
                    // returns true.
                    case 2:
                        try
                        {
                            ProveedorHomini homini = new ProveedorHomini();
                            if (homini.ValidarDispositivo())
                            {
                                this.proveedor = homini;
                                break;
                            }
                        }
                        catch (Exception e) { }
                        break;
                    case 3:
                        try
                        {
                            ProveedorIndeevo indeevo = new ProveedorIndeevo();
                            if (indeevo.ValidarDispositivo())
                            {
                                this.proveedor = indeevo;
                                break;
                            }
                        }
                        catch (Exception e) { }
                        break;
                    case 4:
                        try
                        {
                            ProveedorKeystone keystone = new ProveedorKeystone();
                            if (keystone.ValidarDispositivo())
                            {
                                this.proveedor = keystone;
                                break;
                            }
                        }
                        catch (Exception e) { }
                        break;
                }
            }
            catch (Exception e)
            {
                this.exepcion = e.Message;
            }

        }

        /// <summary>
        /// trama arrives Base64-encoded. It is decoded and validated into an
        /// EstructuraEnrolamiento, and its tokenRunt is used to request the AES key before the
        /// provider is involved.
        /// </summary>
        public String Enrolar(String trama)
        {
            try
            {
                String tramaDecode = ConvertUtils.decodeBase64(trama);
                EstructuraEnrolamiento datosOriginales = JalnoLiaUtils.validarTramaEnrolamiento(tramaDecode);
                ClientLlaveRUNTRest client = new ClientLlaveRUNTRest();
                LlaveRUNTResponse respuestaLLaveAES = client.obtenerLlaveAES(datosOriginales.tokenRunt);

                // Both the parsed request and the key response must pass before the provider is
                // asked to build the enrolment reply. Otherwise the fixed TRAMA_NO_VALIDA text is
                // returned and exepcion is left unchanged.
                if (!ReferenceEquals(datosOriginales, null) && JalnoLiaUtils.validarRespuestaLlaveRUNT(respuestaLLaveAES))
                {
                    try
                    {
                        return JalnoLiaUtils.construirRespuestaEnrolamiento(this.proveedor, datosOriginales, respuestaLLaveAES);
                    }
                    catch (JalnoLiaException e)
                    {
                        // The builder's failure message is both stored and returned as the reply
                        // string.
                        this.exepcion = e.Message;
                        return this.exepcion;
                    }
                }
                else
                {
                    return MensajesError.TRAMA_NO_VALIDA;
                }
            }
            catch(Exception e)
            {
                // Any other failure, such as bad Base64, a rejected trama or a failed key request,
                // is reported the same way.
                this.exepcion = e.Message;
                return this.exepcion;
            }
        }

        /// <summary>
        /// Unlike Enrolar, this takes the token directly with no decoding or trama validation. Only
        /// the key response is checked before the provider builds the authentication reply.
        /// </summary>
        public String Autenticar_Ciudadano(String tokenRunt)
        {
            try
            {
                ClientLlaveRUNTRest client = new ClientLlaveRUNTRest();
                LlaveRUNTResponse respuestaLLaveAES = client.obtenerLlaveAES(tokenRunt);

                if (JalnoLiaUtils.validarRespuestaLlaveRUNT(respuestaLLaveAES))
                {
                    try
                    {
                        return JalnoLiaUtils.construirRespuestaAutenticacion(this.proveedor, respuestaLLaveAES);
                    }
                    catch (JalnoLiaException e)
                    {
                        this.exepcion = e.Message;
                        return this.exepcion;
                    }
                }
                else
                {
                    return MensajesError.TRAMA_NO_VALIDA;
                }
            }
            catch (Exception e)
            {
                this.exepcion = e.Message;
                return this.exepcion;
            }
        }

        #region Public Properties

        /// <summary>
        /// Read-only view of the last stored error message; it is empty until something fails.
        /// </summary>
        public String Exepcion
        {
            get { return exepcion; }

        }

        #endregion Public Properties

        /////////////////////////////////////////////////////////////////////

        //Creo los metodos para implementar la interface  
        //IObjectSafety -> obejetive safety

        public int GetInterfaceSafetyOptions(ref Guid riid,
                             out int pdwSupportedOptions, out int pdwEnabledOptions)
        {

            //setup the options that we support
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;

            //setup the options that are set
            pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;

            // Both flags are reported as supported and enabled for every riid, which is never
            // inspected.
            return S_OK;

        }

        //sets the safety options for the class
        // For IE to consider this object SAFE it must be implement
        // the IObjectSafety reference and IE must enable the ActiveX controls
        // the script queries to see if the IObjectSafety interface is implemented
        // this is done in the renerated code.
        public int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Accepts any mask and options, changes no state and always reports S_OK.
            return S_OK;
        }



        //To allow certain X-box control - blessed for internet disallowed for Intranet.
        [System.Runtime.InteropServices.ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            // key arrives as a full registry path for the class. Removing the HKEY_CLASSES_ROOT\
            // prefix turns it into a path relative to Registry.ClassesRoot.
            StringBuilder skey = new StringBuilder(key);
            skey.Replace(@"HKEY_CLASSES_ROOT\", "");
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(skey.ToString(), true);
            // The empty Control subkey marks the class as a control. It is closed at once because
            // only its existence matters.
            Microsoft.Win32.RegistryKey ctrl = rk.CreateSubKey("Control");
            ctrl.Close();
            Microsoft.Win32.RegistryKey inprocServer32 = rk.OpenSubKey("InprocServer32", true);
            // CodeBase records where the assembly lives, so COM can load it from that location.
            inprocServer32.SetValue("CodeBase", System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            inprocServer32.Close();
            rk.Close();
        }
        [System.Runtime.InteropServices.ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            // Reverses RegisterClass using the same key-path handling.
            StringBuilder skey = new StringBuilder(key);
            skey.Replace(@"HKEY_CLASSES_ROOT\", "");
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(skey.ToString(), true);
            // Passing false to DeleteSubKey and to DeleteValue means an entry that is already
            // absent raises no error.
            rk.DeleteSubKey("Control", false);
            Microsoft.Win32.RegistryKey inprocServer32 = rk.OpenSubKey("InprocServer32", true);
            inprocServer32.DeleteValue("CodeBase", false);
            inprocServer32.Close();
            rk.Close();
        }

    }
}
