/*
 * Runs one play session from a pool of 20 square objects. The PlayGame coroutine spawns squares in
 * timed patterns, and each square moves itself with its own coroutines. Squares return to the pool
 * when they drop off screen or fade out. StartGame can begin only after UIManager reactivates this
 * object. A square touching Circle.instance's object calls EndGame, which fades every square,
 * saves the score, may show an ad and returns to the menu after 150 frames. xList and separateXnum
 * keep new squares out of recently used columns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;


public class StageManager : MonoBehaviour {

	/// <summary>
	/// PlayerPrefs key for the counter that PleaseReview uses to decide when to show
	/// plzReviewPanel.
	/// </summary>
	private const string reviewKey = "review";

	public static StageManager instance;

	public square nemo;
	/// <summary>
	/// Squares move between these two lists only through GoVisible and GoInvisible.
	/// </summary>
	List<square> nemoListVisible;
	List<square> nemoListInvisible;

	public Text scoreText;
	int score;

	int stageLevel;

	public Text EndScoreText;
	public Text EndScoreText2;

	public Text EndScoreHighScore;

	public GameObject ScoreView;

	/// <summary>
	/// Seconds from GetDateTime at the last ad decision point; -1 means no game has ended yet in
	/// this run.
	/// </summary>
	long dateTime = -1;

	/// <summary>
	/// Column of the last allocated square, which AllocateNemo reuses when again is set.
	/// </summary>
	int posX;
	int separateXnum;
	/// <summary>
	/// Recently used columns that AllocateNemo won't pick again, at most separateXnum entries long.
	/// </summary>
	List<int> xList;


	/// <summary>
	/// Game ends counted since dateTime was last set, read by CheckAdTime.
	/// </summary>
	int gameTime;
	/// <summary>
	/// Set first in EndGameCo and cleared in BackToMenu, so further collisions during the ending
	/// don't start a second end sequence.
	/// </summary>
	public bool gameEnd;

	public GameObject plzReviewPanel;


	// Use this for initialization
	void Start () {
		instance = this;

		MakePool();

		// Switched off until UIGoToGame activates it and calls StartGame; a coroutine can't be
		// started on an inactive object.
		gameObject.SetActive(false);
	}

	void MakePool () {
		nemoListVisible = new List<square>();
		nemoListInvisible = new List<square>();
		for (int i = 0; i < 20;  ++i) {
			// Clones start far above the play area at z 95, the depth that every movement
			// coroutine keeps.
			square temp = Instantiate(nemo, new Vector3(0, 50, 95), Quaternion.identity) as square;
			nemoListInvisible.Add(temp);

			temp.transform.SetParent(transform);

			temp.gameObject.SetActive(false);
		}
	}

	
	void GoVisible (square nemo) {
		nemo.gameObject.SetActive(true);

		// Alpha is reset because BeautifulInvisible may have faded this square to zero on its last
		// use.
		nemo.sprite.color = new Color(1, 1, 1, 1);

		nemo.trail.time = 0.4f;

		nemoListInvisible.Remove(nemo);
		nemoListVisible.Add(nemo);
	}

	public void GoInvisible (square nemo) {
		// Stops the fall and drift coroutines so a pooled square doesn't keep moving; its trail
		// time is zeroed here and restored to 0.4 in GoVisible.
		nemo.StopAllCoroutines();

		nemo.trail.time = 0;

		nemoListVisible.Remove(nemo);
		nemoListInvisible.Add(nemo);
		
		nemo.gameObject.SetActive(false);
	}
	
	public void StartGame () {
		// Started by name so that EndGameCo can stop it with StopCoroutine("PlayGame").
		StartCoroutine("PlayGame");
	}

	void InitNemoSetting (int pSeparateXnum) {
		xList = new List<int>();

		separateXnum = pSeparateXnum;
	}

	
	/// <summary>
	/// Takes the first pooled square, places it at y 10 in a column and starts its fall. With again
	/// set, it reuses posX and leaves xList untouched.
	/// </summary>
	void AllocateNemo (int nemoDownType, bool again = false) {
		square nemo = nemoListInvisible[0];
		GoVisible(nemo);

		if (!again) {
			do {
				// Integer Random.Range excludes the max, so columns run from -3 to 3; a
				// separateXnum above 6 would block every column and this loop would never end.
				posX = Random.Range(-3, 4);
			} while(xList.Contains(posX));
			xList.Add(posX);

			// Keeps only the last separateXnum columns blocked; e.g. separateXnum 2, xList [1, -3]
			// plus a new 0 becomes [-3, 0].
			if (separateXnum < xList.Count) {
				xList.RemoveAt(0);
			}
		}

		nemo.transform.position = new Vector3(posX, 10, 95);
		nemo.GoNemoDown(nemoDownType);
	}

	IEnumerator PlayGame () {
		stageLevel = 0;
		score = 0;
		scoreText.text = "SCORE " + score.ToString();

		xList = new List<int>();

		yield return new WaitForSeconds(1f);

		InitNemoSetting(1);


		//둥둥
		for (int i = 0; i < 5 ; ++i) {
			// Warm-up: five single squares, a second apart, all with the steady fall.
			AllocateNemo(0);

			yield return new WaitForSeconds(1f);
		}







		// Runs until EndGameCo stops the coroutine.
		while (true) {
			// Speeds up by 0.02 per pattern below 1 and by 0.01 up to 1.3; from BackToMenu's 0.8,
			// that is about 10 patterns to reach 1, then about 30 more.
			if (Time.timeScale < 1.3f) {
				if (Time.timeScale < 1) {
					Time.timeScale += 0.02f;
				} else {
					Time.timeScale += 0.01f;
				}
			}

			int type = Random.Range(0, 8);

			int nemoDownType = 0;
			// From 1000 points, a roll of 0 to 3 maps 0 to 1, 1 to 2, and 2 or 3 to 0: half steady
			// falls, a quarter stepped, a quarter mixed.
			if (1000 <= score) {
				nemoDownType = Random.Range(0, 4);
				if (nemoDownType == 0) {
					nemoDownType = 1;
				} else if (nemoDownType == 1) {
					nemoDownType = 2;
				} else {
					nemoDownType = 0;
				}
			}


			yield return new WaitForSeconds(2f);

			switch (type) {
			case 0:
				//둥둥
				InitNemoSetting(1);
				for (int i = 0; i < 10 ; ++i) {
					AllocateNemo(nemoDownType);

					yield return new WaitForSeconds(1f);
				}

				break;
			case 1:
				//둥둥x2
				InitNemoSetting(2);
				for (int i = 0; i < 10 ; ++i) {
					AllocateNemo(nemoDownType);
					// With separateXnum 2, each new square avoids the two most recently used
					// columns, so a pair never shares a column.
					AllocateNemo(nemoDownType);

					yield return new WaitForSeconds(1f);
				}

				break;
			case 2:
				//쌍마치
				InitNemoSetting(2);
				for (int i = 0; i < 20 ; ++i) {
					AllocateNemo(nemoDownType);

					yield return new WaitForSeconds(0.5f);
				}

				break;
			case 3:
				//쌍쌍
				InitNemoSetting(2);

				for (int i = 0; i < 10 ; ++i) {
					AllocateNemo(0);
					yield return new WaitForSeconds(0.09f);
					// The again calls reuse posX, so four squares fall in the first square's
					// column 0.09 s apart, always with the steady fall.
					AllocateNemo(0, true);
					yield return new WaitForSeconds(0.09f);
					AllocateNemo(0, true);
					yield return new WaitForSeconds(0.09f);
					AllocateNemo(0, true);
					yield return new WaitForSeconds(.5f);
				}

				break;
			case 4:
				//가로
				int sidePattern = Random.Range(0, 3);
				// sidePattern is chosen once, so all 15 squares in this pattern drift with the
				// same coroutine.
				InitNemoSetting(3);

				for (int i = 0; i < 15 ; ++i) {
					AllocateNemo(nemoDownType);
					switch (sidePattern) {
					case 0:
						// GoVisible appends to nemoListVisible, so the last entry is the square
						// just allocated.
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide1");
						break;

					case 1:
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide2");
						break;

					case 2:
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide3");
						break;
					}
					

					yield return new WaitForSeconds(0.75f);
				}

				break;
			case 5:
				//가로2
				sidePattern = Random.Range(0, 3);
				InitNemoSetting(2);

				for (int i = 0; i < 10 ; ++i) {
					AllocateNemo(nemoDownType);
					switch (sidePattern) {
					case 0:
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide1");
						break;

					case 1:
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide2");
						break;

					case 2:
						nemoListVisible[nemoListVisible.Count -1].StartCoroutine("NemoSide3");
						break;
					}
					

					yield return new WaitForSeconds(1f);
				}

				break;
			case 6:
				//불규칙 연타
				InitNemoSetting(6);
				for (int i = 0; i < 8 ; ++i) {
					// Each step spawns four squares in two bursts, e.g. 3 then 1 half a second
					// later; separateXnum 6 keeps all four in different columns.
					int firstNemo = Random.Range(1, 4);
					for (int j = 0; j < firstNemo; ++j) {
						AllocateNemo(nemoDownType);
					}
					yield return new WaitForSeconds(0.5f);
					for (int j = 0; j < 4 - firstNemo; ++j) {
						AllocateNemo(nemoDownType);
					}

					yield return new WaitForSeconds(1.5f);
				}
				break;
			case 7:


				// A wall of squares with gaps: absolX 1 skips -1, 0 and 1 (4 squares), 2 skips -2
				// and 2, and 3 skips the edge columns (5 squares each).
				int absolX = Random.Range(1, 4);
				for (int i = 0 ; i < 10 ; ++i) {
					for (int j = -3 ; j < 4 ; ++j) {
						if (Mathf.Abs(j) == absolX) {
							continue;
						}

						if (j == 0 && Mathf.Abs(absolX) == 1) {
							continue;
						}

						posX = j;
						AllocateNemo(0, true);
					}


					// After a centre gap the next gap is at 2 or 3, so two centre gaps never come
					// in a row.
					absolX = absolX == 1 ? Random.Range(2, 4) : Random.Range(1, 4);

					yield return new WaitForSeconds(1.8f);
				}


			break;
			}
		}
	}

	public void UpScore () {
		score++;

		scoreText.text = "SCORE " + score.ToString();
	}

	public void EndGame () {
		StartCoroutine("EndGameCo");
	}



	/// <summary>
	/// Converts local DateTime ticks to whole seconds; at 10,000,000 ticks per second, 25,000,000
	/// ticks gives 2 after truncation.
	/// </summary>
	long GetDateTime () {
		return (long)((1.0/System.TimeSpan.TicksPerSecond) * System.DateTime.Now.Ticks);
	}

	/// <summary>
	/// The first call only sets the baseline. Later calls return true when this is at least the
	/// third game end since then and over 90 s have passed; e.g. ends 2 and 3 count 2 and 3. A true
	/// result resets the count to 0, so the next ad needs three more ends.
	/// </summary>
	bool CheckAdTime () {

		long tmpNowTime = GetDateTime();

		gameTime++;

		if (dateTime == -1) {
			dateTime = tmpNowTime;
			gameTime = 1;

			return false;
		} else if (gameTime >= 3 && (tmpNowTime - dateTime) > 90) {
			dateTime = tmpNowTime;
			gameTime = 0;

			return  true;
		} else {
			return false;
		}
	}

	IEnumerator EndGameCo () {
		gameEnd = true;

		SoundManager.instance.PlayEndSound();

		StopCoroutine("PlayGame");

		// Each BeautifulInvisible waits 0.5 s before it calls GoInvisible, so no square leaves
		// nemoListVisible while this loop runs.
		for (int i = 0; i < nemoListVisible.Count; ++i) {
			nemoListVisible[i].StopAllCoroutines();
			nemoListVisible[i].StartCoroutine("BeautifulInvisible");
		}

		// Polls once per fixed step until every fading or falling square has gone through
		// GoInvisible.
		while (true) {
			UIManager.instance.GamePanelDown();
	        yield return new WaitForFixedUpdate();

	        if (nemoListVisible.Count == 0) {
	        	break;
	        }
		}

		EndScoreHighScore.gameObject.SetActive(false);
		// The high-score label shows only when AddNewScore returns true.
		if (SaveManager.instance.AddNewScore(score)) {
			EndScoreHighScore.gameObject.SetActive(true);
		}

		EndScoreText2.text = "SCORE\n\n" + score.ToString();
		EndScoreText.text = "SCORE\n\n" + score.ToString();
		EndScoreText.gameObject.SetActive(true);

		if (CheckAdTime()) {
			AdmobModule.instance.ShowAd();
		}


		StartCoroutine("GoBackToMenu");

		

	}

	/// <summary>
	/// Counts returns to the menu in PlayerPrefs: 1, 2, … and at 10 the panel opens. Past 10
	/// nothing changes, so the panel stays hidden unless LaterReview resets the counter.
	/// </summary>
	void PleaseReview () {
		if (!PlayerPrefs.HasKey(reviewKey)) {
			PlayerPrefs.SetInt(reviewKey, 1);
		} else if (PlayerPrefs.GetInt(reviewKey) < 10) {
			PlayerPrefs.SetInt(reviewKey, PlayerPrefs.GetInt(reviewKey) + 1);
			
			if (PlayerPrefs.GetInt(reviewKey) == 10) {
				plzReviewPanel.SetActive(true);
			}
		}
	}

	public void YesReview () {
		plzReviewPanel.SetActive(false);

		GameManager.instance.GotoRate();
	}

	public void NoReview () {
		plzReviewPanel.SetActive(false);
	}

	public void LaterReview () {
		plzReviewPanel.SetActive(false);
		// Back to 0 means the panel opens again after ten more returns; YesReview and NoReview
		// leave it at 10.
		PlayerPrefs.SetInt(reviewKey, 0);
	}

	IEnumerator GoBackToMenu () {
		// The wait is 150 frames, so its length in seconds depends on the frame rate.
		for (int i = 0; i < 150; ++i) {
			yield return null;
		}

		ScoreView.SetActive(false);

		BackToMenu();		
	}

	public void BackToMenu () {
		// Stops the timer so a direct call isn't followed by a second run when the 150 frames end.
		StopCoroutine("GoBackToMenu");


		// Resets the speed-up that PlayGame applied, so the next session ramps from 0.8 again.
		Time.timeScale = 0.8f;

		UIManager.instance.GamePanelUp();

		UIManager.instance.BackFromGame();
		SoundManager.instance.PlayBGM();
		
		gameEnd = false;
		gameObject.SetActive(false);

		PleaseReview();
	}






}
