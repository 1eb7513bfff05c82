// A stand-in of the ad service's full-screen banner, no part of the game: it shows no ad and only
// prints that one was asked for.
using System;
using UnityEngine;

public class ADBannerFullscreen : MonoBehaviour
{
    public void ShotRewardBasedAd()
    {
        Console.WriteLine("ad: a reward ad was asked for");
    }
}
