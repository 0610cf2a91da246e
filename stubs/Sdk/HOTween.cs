// Stand-in for the HOTween namespace: only `using Holoville.HOTween;` refers to it.
namespace Holoville.HOTween
{
    public static class HOTween
    {
    }
}
