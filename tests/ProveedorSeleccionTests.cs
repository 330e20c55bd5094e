/*
 * Checks that building ActiveXRuntImpl picks the provider class matching the id in
 * https-config.xml. A non-numeric id instead leaves error text in Exepcion and no provider.
 */
using System;
using System.Reflection;
using JalnoLia.Proveedores;
using Xunit;

namespace JalnoLia.Tests
{
    public class ProveedorSeleccionTests
    {
        /// <summary>
        /// Reads the private field "proveedor" by reflection. If that field is renamed, GetField
        /// returns null and these tests throw.
        /// </summary>
        private static object proveedorDe(ActiveXRuntImpl control)
        {
            return typeof(ActiveXRuntImpl).GetField("proveedor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
        }

        /// <summary>
        /// Ids 1 to 4 map to the Identica, Homini, Indeevo and Keystone providers, in that order.
        /// </summary>
        [Theory]
        [InlineData("1", typeof(ProveedorIdentica))]
        [InlineData("2", typeof(ProveedorHomini))]
        [InlineData("3", typeof(ProveedorIndeevo))]
        [InlineData("4", typeof(ProveedorKeystone))]
        public void crearControl_seleccionaElProveedorDelArchivo(string id, Type tipoProveedor)
        {
            Configuracion.escribir("<idProveedor><id>" + id + "</id></idProveedor>");
            var control = new ActiveXRuntImpl();
            Assert.Equal("", control.Exepcion);
            Assert.IsType(tipoProveedor, proveedorDe(control));
        }

        [Fact]
        public void crearControl_idNoNumerico_dejaElErrorEnExepcion()
        {
            Configuracion.escribir("<idProveedor><id>uno</id></idProveedor>");
            var control = new ActiveXRuntImpl();
            Assert.NotEqual("", control.Exepcion);
            Assert.Null(proveedorDe(control));
        }
    }
}
