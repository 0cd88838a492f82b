// Stand-in for the DOTween animation kit: the scripts only import DG.Tweening.
namespace DG.Tweening
{
    // A namespace without a type would not exist for the importer.
    internal static class TweeningNamespace
    {
    }
}
