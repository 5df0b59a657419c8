using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the best score in PlayerPrefs.
/// </summary>
public class SaveManager : MonoBehaviour {

	private const string highScoreKey = "highScore";

	public static SaveManager instance;

	// Use this for initialization
	void Start () {
		instance = this;
	}

	/// <summary>
	/// Returns true, and keeps the score, when it beats the best so far.
	/// </summary>
	public bool AddNewScore (int score) {
		if (score <= PlayerPrefs.GetInt(highScoreKey)) {
			return false;
		}

		PlayerPrefs.SetInt(highScoreKey, score);
		return true;
	}
}
