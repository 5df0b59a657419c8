using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the example: its own persistentDataPath, an ad server stand-in on a free port,
/// the scene, and the printed output captured.
/// </summary>
public class Game : IDisposable {
	public readonly string dataPath;
	readonly StringWriter output = new StringWriter();
	readonly AdServer server;

	public Game (string adsFile = null, string dataPath = null) {
		this.dataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
		Application.persistentDataPath = this.dataPath;
		Console.SetOut(output);
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Program.Build(port);
		server = new AdServer(adsFile ?? Path.Combine(AppContext.BaseDirectory, "ads.txt"), port);
	}

	/// <summary>
	/// Runs typed commands; returns what they printed.
	/// </summary>
	public string Do (params string[] commands) {
		output.GetStringBuilder().Clear();
		foreach (string command in commands) {
			Program.Do(command);
		}
		return output.ToString();
	}

	public T Find<T> (string name = null) where T : Component {
		return PlayerLoop.objects.Where(o => name == null || o.name == name).Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	public square[] Falling () {
		return PlayerLoop.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<square>()).Where(s => s != null).ToArray();
	}

	/// <summary>
	/// A round ended by the end of the game before any square falls, then back at the menu.
	/// </summary>
	public string QuickRound () {
		return Do("UIManager.GoToGame", "frames 30", "StageManager.EndGame", "frames 200");
	}

	public void Dispose () {
		server.Stop();
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
	}
}
