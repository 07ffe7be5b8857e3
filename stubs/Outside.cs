// Stand-ins for outside code that cannot be had here: the ads, analytics and in-app billing
// service (AdsManager) and the third-party character AI and health components. No ads are shown,
// nothing is bought: billing answers unpaid, and only a test's own call may make it pay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum RewardType { Gold, Cash }

public enum RewardVideoResults { Completed, Skipped, Failed }

public class AdsManager
{
	public static AdsManager Instance { get; } = new AdsManager();

	public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;
	public event Action<bool, string> OnItemPurchased;
	bool payNext;

	/// <summary>For a test only: the next purchase answers paid.</summary>
	public void PayNextPurchaseInTest() => payNext = true;

	/// <summary>The video is taken as watched.</summary>
	public void ShowUnityAds_RewardedVideo(RewardType type, int amount)
	{
		Say("rewarded video " + type + " " + amount);
		OnRewardedVideoCallBack?.Invoke(RewardVideoResults.Completed, type, amount);
	}

	public void PurchaseProduct(string productId)
	{
		bool paid = payNext;
		payNext = false;
		Say("purchase " + productId + (paid ? " paid" : " unpaid"));
		OnItemPurchased?.Invoke(paid, productId);
	}

	public void SetEvent(string name) => Say("event " + name);
	public void SetEventWithParam(string name, Dictionary<string, object> values) => Say("event " + name + " " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)));
	public void ShowBanner() => Say("banner");
	public void SetCanvas(GameObject canvas) => Say("canvas " + canvas.name);
	public void OnExitScreen() => Say("exit screen");
	public void OnLoading() => Say("loading");
	public void OnMoreGames() => Say("more games");
	public void OnSettingsScreen() => Say("settings screen");
	public void OnHomeButton() => Say("home button");
	public void OnReplayButton() => Say("replay button");

	static void Say(string what) => Debug.Log("Ads: " + what);
}

namespace UltimateAIPack
{
	public class UltimateAI : MonoBehaviour { }
	public class UltimateMotor : MonoBehaviour { }
}

namespace ThirdPersonCover
{
	public class CharacterHealth : MonoBehaviour { }
}
