// Stands in for the DOTween library (DG.Tweening): imported by GameController, nothing used.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
