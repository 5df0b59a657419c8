using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	/// <summary>
	/// The app's store rating page, set in the scene.
	/// </summary>
	public string rateUrl;

	// Use this for initialization
	void Start () {
		instance = this;
	}

	public void GotoRate () {
		Application.OpenURL(rateUrl);
	}
}
