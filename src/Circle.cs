using UnityEngine;
using System.Collections;

/// <summary>
/// The player's circle. While the game panel is touched it follows the pointer's x; it scores one
/// point each fixed step while the round runs.
/// </summary>
public class Circle : MonoBehaviour {

	public static Circle instance;

	// Use this for initialization
	void Start () {
		instance = this;
	}

	void Update () {
		if (UIManager.instance.isGamePanelTouch) {
			Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(touch.x, transform.position.y, transform.position.z);
		}
	}

	void FixedUpdate () {
		if (!StageManager.instance.gameEnd) {
			StageManager.instance.UpScore();
		}
	}
}
