/*
 * On start, sends a "gameOver" analytics custom event with the saved Credits total and Language
 * from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class StatisticScript : MonoBehaviour {

    int totalCredits;
    string language;

	void Start () {
        totalCredits = PlayerPrefs.GetInt("Credits");
        language = PlayerPrefs.GetString("Language");

        var eventParameters = new Dictionary<string, object>() { { "Credits", totalCredits }, { "Language", language } };

        Analytics.CustomEvent("gameOver", eventParameters);
    }
}
