/*
 * Slides the container mover between screens, each slide taking 25 frames while cover is shown.
 * The public methods only start the matching coroutine by name. UIGoToGame then activates
 * StageManager and starts the game, and StageManager calls BackFromGame and the panel flag methods
 * on its way out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UIManager : MonoBehaviour {

	public static UIManager instance;

	/// <summary>
	/// Moved only by relative offsets, so each Back slide must follow its Go slide to return to the
	/// same place.
	/// </summary>
	public RectTransform mover;

	public RectTransform cover;

	public Button ThanksButton;
	public Button ThanksPanelButton;

	/// <summary>
	/// Set by StageManager on each fixed step of its ending and cleared in BackToMenu.
	/// </summary>
	public bool isGamePanelTouch;

	/// <summary>
	/// Fixed layout size, not read from the display; 25 steps of 4% move exactly one height (1600)
	/// or one width (900).
	/// </summary>
	int screenHeight = 1600;
	int screenWidth = 900;


	// Use this for initialization
	void Start () {
		instance = this;
	}

	public void GamePanelDown () {
		isGamePanelTouch = true;
	}

	public void GamePanelUp () {
		isGamePanelTouch = false;
	}

	public void GoToGame () {
		StartCoroutine ("UIGoToGame");
	}

	public void BackFromGame () {
		StartCoroutine ("UIBackFromGame");
	}

	public void GoToScore () {
		StartCoroutine ("UIGoToScore");
	}

	public void BackFromScore () {
		StartCoroutine ("UIBackFromScore");
	}

	public void GoToSkin () {
		StartCoroutine ("UIGoToSkin");
	}

	public void BackFromSkin () {
		StartCoroutine ("UIBackFromSkin");
	}

	public void GoToThanks () {
		StartCoroutine ("UIGoToThanks");
	}

	public void BackFromThanks () {
		StartCoroutine ("UIBackFromThanks");
	}

	IEnumerator UIGoToGame () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(0, -screenHeight*0.04f);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

		// Activated before StartGame because that starts a coroutine, which needs an active
		// object.
		StageManager.instance.gameObject.SetActive(true);
		StageManager.instance.StartGame();	
	}

	IEnumerator UIBackFromGame () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(0, screenHeight*0.04f);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

	}

	IEnumerator UIGoToScore () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			// Score slides right and skin slides left; each Back method applies the opposite
			// offset.
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(screenWidth*0.04f, 0);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

	}

	IEnumerator UIBackFromScore () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(-screenWidth*0.04f, 0);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

	}

	IEnumerator UIGoToSkin () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(-screenWidth*0.04f, 0);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

	}

	IEnumerator UIBackFromSkin () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(screenWidth*0.04f, 0);
			yield return null;
		}

		
		cover.gameObject.SetActive(false);

	}

	IEnumerator UIGoToThanks () {
		cover.gameObject.SetActive(true);
		// The button is disabled and the panel button shown before the slide; UIBackFromThanks
		// reverses both only after sliding back.
		ThanksButton.interactable = false;
		ThanksPanelButton.gameObject.SetActive(true);

		for (int i = 0; i < 25 ; ++i) {
			// 54 per frame gives 1350 in total, a fixed amount not tied to screenHeight.
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(0, 54);
			yield return null;
		}

		cover.gameObject.SetActive(false);
	}

	IEnumerator UIBackFromThanks () {
		cover.gameObject.SetActive(true);
		for (int i = 0; i < 25 ; ++i) {
			mover.anchoredPosition = mover.anchoredPosition + new Vector2(0, -54);
			yield return null;
		}

		ThanksButton.interactable = true;
		ThanksPanelButton.gameObject.SetActive(false);
		cover.gameObject.SetActive(false);
	}
}
