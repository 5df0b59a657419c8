/*
 * Drives the whole game through console commands, using a Game helper built on an ads file, and
 * checks the printed text. That text includes the AdServer lines, which show each request the ad
 * client made and its form fields. The last test builds adItem directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class AdClientTests {

	[Fact]
	public void GetListParsesTheAdsAndCachesTheirIconsInsideTheDataFolder () {
		string ads = Path.GetTempFileName();
		File.WriteAllLines(ads, new[] { "Brick&brick01&brick.png&Stack&100", "Away&away02&../away.png&Out&5" });
		using Game game = new Game(ads);

		// "gui GameStart" presses the button whose caption holds that text, two frames let the
		// requests finish, and the final "gui" prints the list.
		string said = game.Do("gui GameStart", "frames 2", "gui");
		Assert.Contains("AdServer Icon/brick.png", said);
		Assert.Contains("Brick\nStack\n[Click]\n<texture at 350,100>\nAway\nOut\n[Click]\n", said);
		Assert.True(File.Exists(Path.Combine(game.dataPath, "brick.png")));
		Assert.False(File.Exists(Path.Combine(game.dataPath, "..", "away.png")));

		said = game.Do("gui GetList", "frames 2", "gui");
		// The brick icon is already cached, so the second list fetches it no more, yet still draws
		// it.
		Assert.DoesNotContain("AdServer Icon/brick.png", said);
		Assert.Contains("<texture at 350,100>", said);

		File.WriteAllText(ads, "");
		// An empty file makes the server answer "0"; the earlier ads are still printed after the
		// result.
		said = game.Do("gui GetList", "frames 2", "gui");
		Assert.Contains("Result>0\nBrick\n", said);
	}

	[Fact]
	public void ClickPostsTheAdsKeyAndOpensTheUrlTheServerGives () {
		using Game game = new Game();
		game.Do("gui GetList", "frames 2");

		string said = game.Do("gui Click", "frames 2");
		Assert.Contains("AdServer Client/Click.aspx UserKey=", said);
		Assert.Contains(" DestAppKey=brickstacker01\n", said);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=brickstacker01", said);
	}

	[Fact]
	public void RewardChecksResumeAndFeedsPostTheirFieldsWithTheKeys () {
		using Game game = new Game();
		// The keys are taken from the AndroidId line of a bare GUI pass.
		string keys = "UserKey=" + Regex.Match(game.Do("gui"), "AndroidId>(.*)").Groups[1].Value + " AppKey=squares01";

		string said = game.Do("gui RewardCheck(0)", "gui RewardCheck(1)", "pause", "resume", "gui GameFeed", "gui RankingFeed", "frames 2", "gui");
		string[] posts = said.Split('\n').Where(l => l.StartsWith("AdServer")).ToArray();
		// Resuming after a pause repeats the last reward check, which gives the third post with
		// RewardClear=1.
		Assert.Equal(new[] {
			"AdServer Client/RewardCheck.aspx " + keys + " RewardClear=0",
			"AdServer Client/RewardCheck.aspx " + keys + " RewardClear=1",
			"AdServer Client/RewardCheck.aspx " + keys + " RewardClear=1",
			"AdServer Client/GameFeed.aspx " + keys + " FeedType=1 GameFeed=Level up 5",
		}, posts.Take(4));
		// The ranking feed carries a three-digit number.
		Assert.Matches("^AdServer Client/RankingFeed.aspx " + keys + " RankingFeed=\\d{3}$", posts[4]);
		Assert.Equal(5, posts.Length);
		Assert.Contains("Result>1\n", said);
	}

	[Fact]
	public void TestPanelShowsTheClientAndItsButtonsAndQuitEndsTheProgram () {
		using Game game = new Game();
		string said = game.Do("gui");
		Assert.Matches("^Appkey : squares01\nAndroidId>[0-9a-f]{16}\n\\[프로그램시작 Get_GameStart\\]\n\\[리스트 \\(GetList\\)\\]\n", said);
		Assert.Contains("[종료]\nResult>\n", said);

		Assert.True(Program.Do("frames 1"));
		// Pressing the 종료 button ends the program, so Do returns false.
		Assert.False(Program.Do("gui 종료"));
	}

	[Fact]
	public void AdItemTakesFiveFieldsAndRefusesShortOrNonNumericRecords () {
		adItem item = new adItem("Name&Key&icon.png&Text&7");
		Assert.Equal(new object[] { "Name", "Key", "icon.png", "Text", 7 }, new object[] { item.Name, item.AppKey, item.IconName, item.Introduce, item.a_Reward });
		// Four fields throw IndexOutOfRangeException, and a non-numeric reward throws
		// FormatException.
		Assert.Throws<IndexOutOfRangeException>(() => new adItem("Name&Key&icon.png&Text"));
		Assert.Throws<FormatException>(() => new adItem("Name&Key&icon.png&Text&many"));
	}
}
