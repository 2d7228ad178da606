/*
 * When the scene starts, a banner load and a reward load begin through the singleton, and a button
 * click shows the reward ad.
 */
using ByteDance.Union;
using UnityEngine;

public class UnionTest : MonoBehaviour
{
    private void Start()
    {
        OpenAdNative.It.LoadExpressBannerAd();
        OpenAdNative.It.LoadRewardAd();
    }

    public void OnBtnClick()
    {
        OpenAdNative.It.ShowRewardAd();
    }
}
