/*
 * Declares an empty static class that adds no tween methods.
 */
namespace DG.Tweening
{
    public static class DOTweenModulePhysics2D
    {}
}
