/*
 * Checks the menu's screen changes, each test on a fresh Game. Each test finds UI objects by name,
 * runs a UIManager command and a frame count through Game.Do, then asserts on the Menu mover's
 * anchored position and on which objects are active or interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests {

	[Fact]
	public void GoToGameSlidesTheMenuDownThenStartsTheRound () {
		using Game game = new Game();
		RectTransform mover = game.Find<RectTransform>("Menu");
		GameObject cover = game.Find<RectTransform>("Cover").gameObject;

		// After 24 frames the menu has reached y -1600, but the cover still hides a stage that is
		// not yet active; one more frame swaps the two, so the round starts only once the slide is
		// done.
		game.Do("UIManager.GoToGame", "frames 24");
		Assert.Equal(-1600f, mover.anchoredPosition.y);
		Assert.True(cover.activeSelf);
		Assert.False(StageManager.instance.gameObject.activeSelf);

		game.Do("frames 1");
		Assert.False(cover.activeSelf);
		Assert.True(StageManager.instance.gameObject.activeSelf);
		Assert.Equal("SCORE 0", game.Find<Text>("ScoreText").text);
	}

	/// <summary>
	/// Score and Skin are mirror images, sliding to x 900 and x -900 with y left at 0; x is
	/// compared to three decimal places.
	/// </summary>
	[Theory]
	[InlineData("Score", 900)]
	[InlineData("Skin", -900)]
	public void ScoreAndSkinSlideSidewaysAndBack (string screen, float x) {
		using Game game = new Game();
		RectTransform mover = game.Find<RectTransform>("Menu");

		game.Do("UIManager.GoTo" + screen, "frames 25");
		Assert.Equal(x, mover.anchoredPosition.x, 3);
		Assert.Equal(0, mover.anchoredPosition.y);

		game.Do("UIManager.BackFrom" + screen, "frames 25");
		Assert.Equal(0, mover.anchoredPosition.x, 3);
	}

	[Fact]
	public void ThanksDisablesItsButtonAndShowsThePanelUntilBack () {
		using Game game = new Game();
		RectTransform mover = game.Find<RectTransform>("Menu");
		Button thanks = game.Find<Button>("ThanksButton");
		GameObject panel = game.Find<Button>("ThanksPanelButton").gameObject;

		game.Do("UIManager.GoToThanks", "frames 25");
		Assert.False(thanks.interactable);
		Assert.True(panel.activeSelf);
		Assert.Equal(1350f, mover.anchoredPosition.y);

		game.Do("UIManager.BackFromThanks", "frames 25");
		Assert.True(thanks.interactable);
		Assert.False(panel.activeSelf);
		Assert.Equal(0f, mover.anchoredPosition.y);
	}
}
