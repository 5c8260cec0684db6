// Stand-in for the rewarded-ad service. There is no ad network here: every ad counts as watched to the
// end, so the reward callback runs at once.
using UnityEngine.Events;

public class AdsController : BehaviourSingleton<AdsController>
{
    public static int shown;

    public void ShowAds(UnityAction onRewarded)
    {
        shown++;
        onRewarded();
    }
}
