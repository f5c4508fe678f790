// The InGameMain scene's battle entries (merged into the run's table).
namespace Host
{
    public static partial class Scenes
    {
        private static readonly SceneTable Battle = new SceneTable
        {
        };
    }
}
