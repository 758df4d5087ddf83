// Stands in for the namespaces Common and UGUIParticle, which the game's scripts name only in `using` lines.
namespace Common
{
    internal static class CommonNamespace
    {
    }
}

namespace UGUIParticle
{
    internal static class UGUIParticleNamespace
    {
    }
}
