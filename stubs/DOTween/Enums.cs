// Stand-in for the DOTween add-on (tweens): the option names the game uses.
namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }

    // Unset means the default curve (OutQuad).
    public enum Ease { Unset, Linear, InSine, InBounce, OutQuad }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();
}
