// The console host: does the engine's part for the game. It builds the objects that the scenes AI and Help
// would hold, runs frames, feeds typed touches to Input and prints what the screen shows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
	public static void Main(string[] args) {
		RegisterScenes();
		if (args.Length > 1) {
			// Stands in for the difficulty that the Menu scene saves: 0 Easy, 1 Medium, 2 Hard, 3 Expert.
			PlayerPrefs.SetInt("diff", int.Parse(args[1]));
		}
		SceneManager.LoadScene(args.Length > 0 ? args[0] : "AI");
		Engine.RunFrame();
		Console.WriteLine(Screen());
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int[] p = words.Skip(1).Select(w => int.TryParse(w, out int n) ? n : -1).ToArray();
			if (words.Length == 5 && words[0] == "drag" && p.All(n => n >= 0)) {
				Drag(p[0], p[1], p[2], p[3]);
			} else if (words.Length == 2 && words[0] == "click") {
				Click(words[1]);
			} else {
				Console.WriteLine("Type: drag X1 Y1 X2 Y2 (screen pixels) or click NAME (Reload, LoadMenu)");
				continue;
			}
			Console.WriteLine(Screen());
		}
	}

	public static void RegisterScenes() {
		SceneManager.RegisterScene("AI", () => {
			GameObject edge = Prefab("edge"), box = Prefab("box"), glow = Prefab("glow");
			edge.AddComponent<SpriteRenderer>();
			box.AddComponent<SpriteRenderer>();
			box.AddComponent<SquareController>();
			new GameObject("blueLight").transform.parent = glow.transform;
			new GameObject("redLight").transform.parent = glow.transform;
			AIGameController game = new GameObject("GameController").AddComponent<AIGameController>();
			game.edgeFab = edge;
			game.squareFab = box;
			game.glowFab = glow;
			game.p1Turn = UiText("p1Turn");
			game.p1scr = UiText("p1scr");
			game.p2scr = UiText("p2scr");
			game.winText = UiText("winText");
			game.gameOverPanel = new GameObject("gameOverPanel");
			game.iMan = new GameObject("InputManager");
			game.iMan.AddComponent<AIInputController>().gm = game.gameObject;
			game.ads = new GameObject("AdController").AddComponent<AdController>();
		});
		SceneManager.RegisterScene("Help", () => new GameObject("HelpController").AddComponent<HelpController>());
	}

	static GameObject Prefab(string name) {
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject UiText(string name) {
		GameObject ui = new GameObject(name);
		ui.AddComponent<Text>();
		return ui;
	}

	// One finger: Began at (x1, y1), Moved to (x2, y2) and Ended there, a frame each.
	public static void Swipe(float x1, float y1, float x2, float y2) {
		foreach (Touch touch in new[] {
			new Touch { position = new Vector2(x1, y1), phase = TouchPhase.Began },
			new Touch { position = new Vector2(x2, y2), phase = TouchPhase.Moved },
			new Touch { position = new Vector2(x2, y2), phase = TouchPhase.Ended } }) {
			Input.touches = new[] { touch };
			Engine.RunFrame();
		}
		Input.touches = new Touch[0];
	}

	// A swipe, then a frame for the game to take the move and one for the computer to answer.
	public static void Drag(float x1, float y1, float x2, float y2) {
		Swipe(x1, y1, x2, y2);
		Engine.RunFrame();
		Engine.RunFrame();
	}

	// A UI button's click: the public method of that name on the scene's behaviours, then a frame.
	public static void Click(string method) {
		foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
			behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly,
				null, Type.EmptyTypes, null)?.Invoke(behaviour, null);
		}
		Engine.RunFrame();
	}

	// The scene's name; in the game its texts and the board: a '+' a dot, '-' or '|' a drawn edge, and
	// 'B' (blue, you) or 'R' (red, the computer) a filled box.
	public static string Screen() {
		string screen = "Scene: " + SceneManager.GetActiveScene().name;
		AIGameController game = Object.FindObjectsOfType<AIGameController>().FirstOrDefault();
		if (game == null) return screen;
		screen += "\n" + game.p1tTxt.text + " turn.  You: " + game.p1sTxt.text + "  Computer: " + game.p2sTxt.text;
		if (game.gameOverPanel.activeSelf) screen += "\n" + game.wTxt.text + "  (click Reload, click LoadMenu)";
		char[][] board = Enumerable.Range(0, 13).Select(row => Enumerable.Range(0, 17)
			.Select(col => row % 2 == 0 && col % 4 == 0 ? '+' : ' ').ToArray()).ToArray();
		foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>()) {
			Transform t = sprite.transform;
			int col = (int)Math.Round(t.position.x * 4 + 8), row = (int)Math.Round(6 - t.position.y * 2);
			if (row % 2 == 1 && col % 4 == 2) {
				board[row][col] = sprite.color.b > sprite.color.r ? 'B' : 'R';
			} else if (t.eulerAngles.z % 180 == 0) {
				board[row][col - 1] = board[row][col] = board[row][col + 1] = '-';
			} else {
				board[row][col] = '|';
			}
		}
		return screen + "\n" + string.Join("\n", board.Select(row => new string(row)));
	}
}
