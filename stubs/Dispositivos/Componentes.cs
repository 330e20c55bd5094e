// Stand-in de los componentes IDRUNT, HOM001RUNT, IND003RUNT y KDC004RUNT de los lectores de huellas.
namespace IDRUNT { public class Biometria : Dispositivos.DispositivoBiometria { } }
namespace HOM001RUNT { public class BiometriaHOM : Dispositivos.DispositivoBiometria { } }
namespace IND003RUNT { public class BiometriaIND : Dispositivos.DispositivoBiometria { } }
namespace KDC004RUNT { public class BiometriaKDC : Dispositivos.DispositivoBiometria { } }
