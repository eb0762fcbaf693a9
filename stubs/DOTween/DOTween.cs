// Stands in for DOTween (DG.Tweening): the game imports the namespace but calls nothing in it.
namespace DG.Tweening { static class DOTween { } }
