// The InGameMain scene's event, rest, shop and treasure entries (merged into the run's table).
namespace Host
{
    public static partial class Scenes
    {
        private static readonly SceneTable Stages = new SceneTable
        {
        };
    }
}
