using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene as a scene file would wire it, starts the ad server stand-in and reads
/// typed commands, one a line, until quit, the end of input or Application.Quit.
/// </summary>
public static class Program {

	/// <summary>
	/// Used both to start the ad server and to build the ad client's URLs, so the two always agree.
	/// </summary>
	const int adServerPort = 9696;

	static bool quit;

	static Program () {
		// Application.Quit raises quitting, which is how a button inside the game ends the read
		// loop.
		Application.quitting += () => quit = true;
	}

	static void Main (string[] args) {
		Build(adServerPort);
		// The ads file comes from the first argument, or ads.txt beside the program when none is
		// given.
		new AdServer(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "ads.txt"), adServerPort);

		string line;
		// ReadLine gives null at the end of input, which also ends the loop.
		while (!quit && (line = Console.ReadLine()) != null) {
			Do(line);
		}
	}

	/// <summary>
	/// The new GameObject enters PlayerLoop.objects, so the loop and the show command can reach it;
	/// a null parent makes it a root.
	/// </summary>
	static T Add<T> (string name, Transform parent = null) where T : Component, new() {
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Returns the component so that deactivation can be written inline in a field assignment.
	/// </summary>
	static T Inactive<T> (T component) where T : Component {
		component.gameObject.SetActive(false);
		return component;
	}

	/// <summary>
	/// The scene, with csSelriLix pointed at the ad server stand-in on this machine; then the first frame.
	/// </summary>
	public static void Build (int adServerPort) {
		// Clearing the loop and the quit flag lets Build be called again for a fresh scene.
		PlayerLoop.Reset();
		quit = false;
		// PlayerPrefs writes its file here, and File.WriteAllLines fails if the folder is missing.
		Directory.CreateDirectory(Application.persistentDataPath);

		// Size 8 gives a view 16 units high and 9 wide, so mouse x 900 maps to world x 4.5.
		Add<Camera>("Main Camera").orthographicSize = 8;

		UIManager ui = Add<UIManager>("UIManager");
		ui.mover = Add<RectTransform>("Menu");
		ui.cover = Inactive(Add<RectTransform>("Cover"));
		ui.ThanksButton = Add<Button>("ThanksButton");
		ui.ThanksPanelButton = Inactive(Add<Button>("ThanksPanelButton"));

		StageManager stage = Add<StageManager>("StageManager");
		square nemo = Add<square>("Square");
		nemo.trail = nemo.gameObject.AddComponent<TrailRenderer>();
		nemo.sprite = nemo.gameObject.AddComponent<SpriteRenderer>();
		nemo.gameObject.AddComponent<Collider2D>().radius = 0.4f;
		stage.nemo = Inactive(nemo);
		stage.scoreText = Add<Text>("ScoreText");
		stage.EndScoreText = Inactive(Add<Text>("EndScoreText"));
		stage.ScoreView = stage.EndScoreText.gameObject;
		stage.EndScoreText2 = Add<Text>("EndScoreText2");
		stage.EndScoreHighScore = Inactive(Add<Text>("EndScoreHighScore"));
		stage.plzReviewPanel = Inactive(Add<Transform>("ReviewPanel")).gameObject;

		// Parented under StageManager, so deactivating that object also hides the circle.
		Circle circle = Add<Circle>("Circle", stage.transform);
		circle.transform.position = new Vector3(0, -5, 0);
		// With both radii at 0.4, a square triggers the circle once their centres are closer than
		// 0.8.
		circle.gameObject.AddComponent<Collider2D>().radius = 0.4f;

		SoundManager sound = Add<SoundManager>("SoundManager");
		sound.bgm = Add<AudioSource>("BGM");
		sound.endSound = Add<AudioSource>("EndSound");
		Add<SaveManager>("SaveManager");
		Add<GameManager>("GameManager").rateUrl = "market://details?id=com.example.squares";
		Add<AdmobModule>("AdmobModule").adUnitId = "interstitial-test-unit";

		csSelriLix adClient = Add<csSelriLix>("csSelriLix");
		adClient.AppKey = "squares01";
		adClient.BaseUrl = "http://127.0.0.1:" + adServerPort + "/Client/";
		adClient.BaseIconUrl = "http://127.0.0.1:" + adServerPort + "/Icon";

		// This frame advances only 1/60 s, about 0.0167, so Start runs but no fixed step or
		// FixedUpdate happens yet.
		PlayerLoop.Frame();
	}

	/// <summary>
	/// One typed command; false once the program should end.
	/// </summary>
	public static bool Do (string line) {
		// The line splits into the command word and the rest. An empty line leaves words[0] empty
		// and ends as an unknown command.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
		case "frames":
			// Stops early if a frame sets quit.
			for (int i = int.Parse(rest); i > 0 && !quit; --i) {
				PlayerLoop.Frame();
			}
			break;
		case "mouse":
			float[] xy = rest.Split(' ').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			Input.mousePosition = new Vector3(xy[0], xy[1], 0);
			break;
		case "gui":
			// A plain "gui" passes null, which prints the GUI without pressing anything.
			PlayerLoop.OnGUI(rest);
			break;
		case "pause":
		case "resume":
			PlayerLoop.OnApplicationPause(words[0] == "pause");
			break;
		case "show":
			foreach (GameObject o in PlayerLoop.objects.Where(o => o.activeInHierarchy)) {
				Text text = o.GetComponent<Text>();
				// A RectTransform prints its anchored position, any other transform its world
				// position. Newlines in texts are escaped to keep one object on one line.
				Console.WriteLine(o.name + " " + (o.transform is RectTransform r ? r.anchoredPosition.ToString() : o.transform.position.ToString()) + (text == null ? "" : " \"" + text.text?.Replace("\n", "\\n") + "\""));
			}
			break;
		case "quit":
			quit = true;
			break;
		default:
			string[] call = words[0].Split('.');
			// Takes only the first MonoBehaviour on each object and matches its type name, so
			// "SoundManager.PlayEndSound" targets the SoundManager.
			MonoBehaviour target = PlayerLoop.objects.Select(o => o.GetComponent<MonoBehaviour>()).FirstOrDefault(b => b?.GetType().Name == call[0]);
			// GetMethod with no flags finds only public methods, so private messages can't be
			// called by name here, even though Send could call them.
			if (call.Length != 2 || target == null || target.GetType().GetMethod(call[1]) == null) {
				Console.WriteLine("unknown command: " + line);
			} else {
				PlayerLoop.Send(target, call[1]);
			}
			break;
		}
		// Callers see false once quit was set by this line or by anything it triggered.
		return !quit;
	}
}
