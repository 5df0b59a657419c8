/*
 * Plays rounds on a fresh Game and drives them with typed commands and frame counts. State is read
 * back from named objects, Time.timeScale and the printed output, and scores are read by cutting
 * the six-character "SCORE " prefix off ScoreText. The ad test rewinds a private StageManager
 * clock by reflection. The review tests carry saved state across two Game instances through a
 * shared data path, or seed it through PlayerPrefs.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests {

	[Fact]
	public void SquaresFallInTheColumnsBackToThePoolWhileTheCircleFollowsThePointer () {
		using Game game = new Game();
		Transform circle = game.Find<Circle>().transform;

		game.Do("mouse 890 300", "UIManager.GoToGame", "UIManager.GamePanelDown", "frames 120");
		// Pointer x 890 maps to circle x (890 - 450) / 100 = 4.4, the mapping that the
		// end-of-round test inverts.
		Assert.Equal(4.4f, circle.position.x, 3);
		square first = game.Falling().Single();

		game.Do("frames 300");
		Assert.False(first.gameObject.activeSelf);
		Assert.NotEmpty(game.Falling());
		Assert.All(game.Falling(), s => Assert.Contains(s.transform.position.x, new float[] { -3, -2, -1, 0, 1, 2, 3 }));
		// The count of square objects stays at 21 while squares keep falling, so spent squares are
		// reused rather than new ones made.
		Assert.Equal(21, PlayerLoop.objects.Count(o => o.GetComponent<square>() != null));
		Assert.True(Time.timeScale > 1);
		Assert.True(int.Parse(game.Find<Text>("ScoreText").text.Substring(6)) > 300);

		// With the panel up, the circle stays at 4.4 although the pointer moves to x 10.
		game.Do("UIManager.GamePanelUp", "mouse 10 300", "frames 10");
		Assert.Equal(4.4f, circle.position.x, 3);
	}

	[Fact]
	public void ASquareOnTheCircleEndsTheRoundAndTheMenuComesBack () {
		using Game game = new Game();
		RectTransform mover = game.Find<RectTransform>("Menu");
		Text endScore = game.Find<Text>("EndScoreText");
		GameObject highScore = game.Find<Text>("EndScoreHighScore").gameObject;

		game.Do("UIManager.GoToGame", "frames 90");
		float column = game.Falling().Single().transform.position.x;
		// Puts the pointer over the falling square's column: for column -2 this gives -2 × 100 +
		// 450 = 250.
		string said = game.Do("mouse " + (column * 100 + 450) + " 300", "UIManager.GamePanelDown", "frames 220");
		Assert.Contains("Play EndSound", said);
		Assert.Empty(game.Falling());
		int score = int.Parse(game.Find<Text>("ScoreText").text.Substring(6));
		Assert.Equal("SCORE\n\n" + score, endScore.text);
		Assert.Equal("SCORE\n\n" + score, game.Find<Text>("EndScoreText2").text);
		Assert.True(endScore.gameObject.activeSelf);
		Assert.True(highScore.activeSelf);

		// After 170 more frames BGM plays and timeScale is 0.8, with the stage hidden and the menu
		// back at y 0.
		Assert.Contains("Play BGM", game.Do("frames 170"));
		Assert.Equal(0.8f, Time.timeScale);
		Assert.False(StageManager.instance.gameObject.activeSelf);
		Assert.False(endScore.gameObject.activeSelf);
		Assert.Equal(0f, mover.anchoredPosition.y);

		// The second round starts afresh; its lower score is no new best, and BackToMenu called
		// directly cancels the return that the end of the round scheduled.
		game.Do("UIManager.GoToGame", "frames 30", "StageManager.EndGame", "frames 5");
		Assert.Equal("SCORE\n\n4", endScore.text);
		Assert.False(highScore.activeSelf);
		game.Do("StageManager.BackToMenu");
		Assert.False(StageManager.instance.gameObject.activeSelf);
		game.Do("frames 200");
		Assert.Equal(0f, mover.anchoredPosition.y);
	}

	[Fact]
	public void AnAdShowsAtTheThirdRoundOnceNinetySecondsHavePassed () {
		using Game game = new Game();
		FieldInfo clock = typeof(StageManager).GetField("dateTime", BindingFlags.Instance | BindingFlags.NonPublic);

		string rounds = "";
		for (int round = 1; round <= 6; ++round) {
			rounds += game.QuickRound().Contains("Interstitial ad") ? round.ToString() : "-";
			if (round == 1) {
				// Subtracting 91 from the private dateTime after round one makes over ninety
				// seconds seem to have passed. The expected pattern has the ad only at round
				// three, not at rounds two or four to six.
				clock.SetValue(StageManager.instance, (long)clock.GetValue(StageManager.instance) - 91);
			}
		}
		Assert.Equal("--3---", rounds);
	}

	[Fact]
	public void TheReviewPanelShowsAtTheTenthRoundAcrossStartsAndNoClosesIt () {
		string dataPath;
		using (Game game = new Game()) {
			dataPath = game.dataPath;
			for (int round = 1; round <= 5; ++round) {
				game.QuickRound();
			}
		}
		// Reusing the first instance's data path carries its five rounds over, so the four rounds
		// here make nine and the next QuickRound is the tenth.
		using (Game game = new Game(dataPath: dataPath)) {
			GameObject panel = game.Find<Transform>("ReviewPanel").gameObject;
			for (int round = 6; round <= 9; ++round) {
				game.QuickRound();
			}
			Assert.False(panel.activeSelf);
			game.QuickRound();
			Assert.True(panel.activeSelf);

			game.Do("StageManager.NoReview");
			Assert.False(panel.activeSelf);
			game.QuickRound();
			Assert.False(panel.activeSelf);
		}
	}

	[Fact]
	public void LaterReviewWaitsTenRoundsAndYesOpensTheRatingPage () {
		using Game game = new Game();
		GameObject panel = game.Find<Transform>("ReviewPanel").gameObject;
		// Seeding the "review" preference with 9 makes the very next round show the panel.
		PlayerPrefs.SetInt("review", 9);
		game.QuickRound();
		Assert.True(panel.activeSelf);

		// After LaterReview, nine rounds pass without the panel and the tenth brings it back.
		game.Do("StageManager.LaterReview");
		for (int round = 1; round <= 9; ++round) {
			game.QuickRound();
		}
		Assert.False(panel.activeSelf);
		game.QuickRound();
		Assert.True(panel.activeSelf);

		Assert.Contains("OpenURL market://details?id=com.example.squares", game.Do("StageManager.YesReview"));
		Assert.False(panel.activeSelf);
	}
}
