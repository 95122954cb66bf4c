// Stand-in for Zenject: the Zenject.Installers namespace, which 005 imports but takes nothing from.
namespace Zenject.Installers
{
    internal static class NamespaceMarker { }
}
