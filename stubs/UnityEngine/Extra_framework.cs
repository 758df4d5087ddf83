// Stands in for the Texture2D constructor with a linear (colour space) flag, used by the
// framework's ResManager; colour space has no effect here.
namespace UnityEngine
{
    public partial class Texture2D
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain)
        {
        }
    }
}
