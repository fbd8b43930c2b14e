/*
 * Holds the game's fixed totals and a string dictionary that mirrors PlayerPrefs. defaultData
 * lists each key with its first-run value; getPlayerData loads every such key from PlayerPrefs,
 * falling back to that value; changeGameDictionary writes to both stores so they stay in step.
 * Until getPlayerData has run, lookups give null. The remaining methods are thin wrappers: popups
 * are scaled in or out with iTween, button colliders are switched as a group, and sounds and ads
 * pass straight to the engine's services.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shared by both scenes: the game's totals, the game dictionary (kept in PlayerPrefs under the same keys),
/// popups, button colliders, sound and ads.
/// </summary>
public static class CommonFunctions
{
	public static int totalLevels = 72;
	public static int totalLevelPages = 6;
	public static int totalMonsterTrucks = 5;
	public static string HighScoresId = "HighScores";
	private static Dictionary<string, string> gameDictionary = new Dictionary<string, string>();

	// Every key of the game dictionary with its first-run value; a level's time is in milliseconds.
	private static Dictionary<string, string> defaultData()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		for (int i = 0; i < totalLevels; i++) {
			// Only level 0 and truck 0 start unlocked.
			data["level" + i + "locked"] = i == 0 ? "no" : "yes";
			data["level" + i + "star"] = "0";
			data["level" + i + "time"] = "60000";
		}
		for (int i = 0; i < totalMonsterTrucks; i++) {
			data["monstertruck" + i + "locked"] = i == 0 ? "no" : "yes";
			data["monstertruck" + i + "name"] = "MONSTER TRUCK " + (i + 1);
		}
		return data;
	}

	public static void savePlayerData()
	{
		// Writes every default, overwriting any progress already saved under those keys.
		foreach (KeyValuePair<string, string> item in defaultData()) {
			PlayerPrefs.SetString(item.Key, item.Value);
		}
	}

	public static void getPlayerData()
	{
		foreach (KeyValuePair<string, string> item in defaultData()) {
			// A key missing from PlayerPrefs takes its default. Keys not listed in defaultData are
			// never loaded.
			gameDictionary[item.Key] = PlayerPrefs.GetString(item.Key, item.Value);
		}
	}

	// Null for a key the dictionary lacks.
	public static string getGameDictionaryData(string key)
	{
		string value;
		gameDictionary.TryGetValue(key, out value);
		return value;
	}

	public static void changeGameDictionary(string key, string value)
	{
		gameDictionary[key] = value;
		// Updates the dictionary and PlayerPrefs together, so a later getPlayerData returns the
		// same value.
		PlayerPrefs.SetString(key, value);
	}

	public static void EnableColliders(bool enable, ObserverCollider[] colliders)
	{
		foreach (ObserverCollider observer in colliders) {
			// Every object in the array needs a Collider; otherwise GetComponent gives null and
			// this line throws.
			observer.GetComponent<Collider>().enabled = enable;
		}
	}

	public static void Show_PopUp(GameObject popup)
	{
		iTween.ScaleTo(popup, iTween.Hash("x", 1, "y", 1, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
	}

	public static void Hide_PopUp(GameObject popup)
	{
		iTween.ScaleTo(popup, iTween.Hash("x", 0, "y", 0, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "islocal", true));
	}

	public static void PlaySound(AudioSource source)
	{
		source.Play();
	}

	public static void initAds()
	{
		Advertisement.Initialize();
	}

	public static void ShowBannerAd()
	{
		Advertisement.Show("banner");
	}

	public static void showUnityAd()
	{
		Advertisement.Show("video");
	}

	public static void ShowFullScreenAd()
	{
		Advertisement.Show("interstitial");
	}
}
