// Stand-in for the WebGL text input kit's types that the game's WebGLSupport handler delegate names; nothing calls them.
namespace WebGLSupport
{
    public class WebGLInput { }
    public class KeyboardEvent { }
}
