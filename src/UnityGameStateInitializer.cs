/*
 * Keeps a lazily located scene instance and a PlayerPrefs cache of scenario text keyed by URL.
 * Each cached entry has a second key holding the UTC time it was written, and the reader checks
 * that time before returning the text.
 */
#pragma warning disable 0162
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

using com.belvaro.sts.EventBroker;
using com.belvaro.sts;
using com.belvaro.sts.GameClient;

public class UnityGameStateInitializer : MonoBehaviour {
	private static UnityGameStateInitializer _Instance;
	public static UnityGameStateInitializer Instance {
		get {
			if (_Instance == null) {
				// Searches the scene on first access, and again whenever the stored reference
				// compares equal to null, as it does after the object is destroyed.
				_Instance = FindObjectOfType<UnityGameStateInitializer>();
			}
			return _Instance;
		}
	}

	public UiNavManager navManager;

	private string GetCachedScenario(string scenarioUrl) {
		string timestamp = PlayerPrefs.GetString($"scenarios.timestamp.{scenarioUrl}", null);
		if (string.IsNullOrEmpty(timestamp)) {
			return null;
		}

		// Entries expire seven days after writing: one stored at noon on day 1 is returned until
		// noon on day 8, and null after that.
		if (DateTime.Parse(timestamp).AddDays(7) < DateTime.UtcNow) {
			return null;
		}

		return PlayerPrefs.GetString($"scenarios.{scenarioUrl}", null);
	}

	private void CacheScenario(string scenarioXml, string scenarioUrl) {
		PlayerPrefs.SetString($"scenarios.{scenarioUrl}", scenarioXml);
		PlayerPrefs.SetString($"scenarios.timestamp.{scenarioUrl}", DateTime.UtcNow.ToString());
	}

	private void ClearScenarioCache(string scenarioUrl) {
		PlayerPrefs.DeleteKey($"scenarios.{scenarioUrl}");
		PlayerPrefs.DeleteKey($"scenarios.timestamp.{scenarioUrl}");
	}
}
