/*
 * A static relay that raises OnRewardVideoResponse with ad availability, skipping the call when
 * nothing is subscribed.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour 
{
    public delegate void ADVideoEvent(bool value);
    public static event ADVideoEvent OnRewardVideoResponse;

    public static void RewardVideoResponse(bool value)
    {
        if (OnRewardVideoResponse != null)
        {
            OnRewardVideoResponse(value);
        }
    }
}
