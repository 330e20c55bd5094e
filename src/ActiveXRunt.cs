/*
 * Declares the COM-visible contract a host calls to enroll from a frame or to authenticate from a
 * RUNT token, each returning a string, plus an exception text property; it extends IObjectSafety.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using JalnoLia.Proveedores;
using JalnoLia.Utils;
using JalnoLia.Utils.Excepciones;

namespace JalnoLia
{
    [ComVisible(true)]
    public interface ActiveXRunt : IObjectSafety
    {
        string Enrolar(string trama);
        string Autenticar_Ciudadano(string tokenRunt);

        string Exepcion { get; }
    }

    [ComImport(), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT as the int return value instead of turning failures
        /// into exceptions.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        int SetInterfaceSafetyOptions(ref System.Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
}
