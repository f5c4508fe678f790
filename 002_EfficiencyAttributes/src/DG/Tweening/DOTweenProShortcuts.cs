namespace DG.Tweening
{
    /// <summary>
    /// Shortcuts that trigger a <see cref="DOTweenAnimation"/> component
    /// </summary>
    public static class DOTweenProShortcuts
    {}
}
