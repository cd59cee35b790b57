// Stand-in for Unity's standard-assets camera effect SepiaTone: a behaviour that is switched on and off.
namespace UnityStandardAssets.ImageEffects
{
    public class SepiaTone : UnityEngine.MonoBehaviour { }
}
