namespace GALDARA.Jalvirio.Core
{
    /// <summary>
    /// The global manager that the Common scene holds; the base class's Start runs the managers'
    /// setup chain.
    /// </summary>
    public class GameGlobalManager : GameGlobalManagerBase
    {
    }
}
