// Stand-in for namespaces the game's scripts import but use nothing from (the engine's scene API and the
// ProCamera2D camera add-on). A `using` needs the namespace to exist, so each holds one empty internal type.
namespace UnityEngine.SceneManagement
{
    internal class Unused
    {
    }
}

namespace Com.LuisPedroFonseca.ProCamera2D
{
    internal class Unused
    {
    }
}
