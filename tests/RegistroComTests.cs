/*
 * Registers and unregisters the control under a random CLSID key in HKEY_CLASSES_ROOT, so no
 * existing class entry is touched. It also checks the IObjectSafety answers of ActiveXRuntImpl.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace JalnoLia.Tests
{
    public class RegistroComTests
    {
        [Fact]
        public void RegisterClass_agregaControlYCodeBase_yUnregisterClassLosQuita()
        {
            string clave = @"CLSID\{" + Guid.NewGuid() + "}";
            // InprocServer32 is created beforehand because the test reads its CodeBase value. If
            // that key were missing, OpenSubKey would return null and the later GetValue call
            // would throw.
            Registry.ClassesRoot.CreateSubKey(clave + @"\InprocServer32").Close();
            try
            {
                // The key name is passed with the HKEY_CLASSES_ROOT\ prefix, the form that COM
                // registration passes to these methods.
                ActiveXRuntImpl.RegisterClass(@"HKEY_CLASSES_ROOT\" + clave);
                Assert.NotNull(Registry.ClassesRoot.OpenSubKey(clave + @"\Control"));
                Assert.Equal(typeof(ActiveXRuntImpl).Assembly.CodeBase, Registry.ClassesRoot.OpenSubKey(clave + @"\InprocServer32").GetValue("CodeBase"));

                ActiveXRuntImpl.UnregisterClass(@"HKEY_CLASSES_ROOT\" + clave);
                Assert.Null(Registry.ClassesRoot.OpenSubKey(clave + @"\Control"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(clave + @"\InprocServer32").GetValue("CodeBase"));
            }
            finally
            {
                // Runs even when an assertion fails. The argument false keeps DeleteSubKeyTree
                // from throwing if the key is already gone.
                Registry.ClassesRoot.DeleteSubKeyTree(clave, false);
            }
        }

        [Fact]
        public void opcionesDeSeguridad_seguroParaLlamadorYDatosNoConfiables()
        {
            // These are INTERFACESAFE_FOR_UNTRUSTED_CALLER (1) and
            // INTERFACESAFE_FOR_UNTRUSTED_DATA (2), which together give 3.
            const int INTERFACESAFE_FOR_UNTRUSTED_CALLER_Y_DATA = 0x00000001 | 0x00000002;
            IObjectSafety control = new ActiveXRuntImpl();
            Guid riid = typeof(IObjectSafety).GUID;
            // 0 is S_OK. Both the supported and the enabled options must come back as exactly 3.
            Assert.Equal(0, control.GetInterfaceSafetyOptions(ref riid, out int soportadas, out int habilitadas));
            Assert.Equal(INTERFACESAFE_FOR_UNTRUSTED_CALLER_Y_DATA, soportadas);
            Assert.Equal(INTERFACESAFE_FOR_UNTRUSTED_CALLER_Y_DATA, habilitadas);
            Assert.Equal(0, control.SetInterfaceSafetyOptions(ref riid, INTERFACESAFE_FOR_UNTRUSTED_CALLER_Y_DATA, INTERFACESAFE_FOR_UNTRUSTED_CALLER_Y_DATA));
        }
    }
}
