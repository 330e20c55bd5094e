/*
 * Checks that validarRespuestaLlaveRUNT accepts a key response only when codigoResultado is
 * exactly "Exitoso", and rejects both a lowercase variant and an unset result.
 */
using JalnoLia.Utils;
using Xunit;

namespace JalnoLia.Tests
{
    public class JalnoLiaUtilsTests
    {
        [Fact]
        public void validarRespuestaLlaveRUNT_soloExitosoExacto()
        {
            Assert.True(JalnoLiaUtils.validarRespuestaLlaveRUNT(new LlaveRUNTResponse { codigoResultado = "Exitoso" }));
            Assert.False(JalnoLiaUtils.validarRespuestaLlaveRUNT(new LlaveRUNTResponse { codigoResultado = "exitoso" }));
            Assert.False(JalnoLiaUtils.validarRespuestaLlaveRUNT(new LlaveRUNTResponse()));
        }
    }
}
