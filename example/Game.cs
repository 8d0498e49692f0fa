// The engine's part: the scene at build index 0 (what a Unity scene and its prefabs would hold),
// built in code, and the typed commands turned into input, button clicks, frames and the screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FishNet.Managing;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Static holder of the scene's key objects. Build fills menu, playerManager and leaderboard, and
/// Try and Show read them, so Load must run before Run or Show.
/// </summary>
public static class Game
{
	public static MultiplayerMenu menu;
	public static PlayerManager playerManager;
	public static Leaderboard leaderboard;

	/// <summary>
	/// The names the key command accepts. A name not listed here makes the command unreadable.
	/// </summary>
	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
	{
		["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["up"] = KeyCode.UpArrow,
		["down"] = KeyCode.DownArrow, ["space"] = KeyCode.Space, ["shift"] = KeyCode.LeftShift,
	};

	// Starts the engine, loads scene 0 and shows its first frame.
	public static void Load()
	{
		Engine.Start();
		// Registered first because LoadScene looks scene 0 up in this table; without an entry it
		// only logs an error. LoadScene also destroys any existing objects before calling Build.
		SceneManager.scenes[0] = Build;
		SceneManager.LoadScene(0);
		Engine.Frame();
	}

	/// <summary>
	/// The Player and BackgroundObject made here act as templates: the player goes to
	/// NetworkManager.playerPrefab and the background object goes to the spawner's prefab field.
	/// </summary>
	static void Build()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>();
		playerManager = new GameObject("PlayerManager").AddComponent<PlayerManager>();
		menu = new GameObject("MultiplayerMenu").AddComponent<MultiplayerMenu>();
		menu.hostButton = new GameObject("Host").AddComponent<Button>();
		menu.joinButton = new GameObject("Join").AddComponent<Button>();
		var player = new GameObject("Player", true).AddComponent<Player>();
		player.charPrfb = CharacterPrefab();
		// The stub's ClientManager.StartConnection instantiates this prefab and spawns it owned by
		// the local connection, so a player appears only once a client starts.
		new GameObject("NetworkManager").AddComponent<NetworkManager>().playerPrefab = player.gameObject;
		new GameObject("GameManager").AddComponent<GameManager>();
		leaderboard = new GameObject("Leaderboard").AddComponent<Leaderboard>();
		leaderboard.board = leaderboard.gameObject.AddComponent<TextMeshProUGUI>();
		var background = new GameObject("BackgroundObject", true).AddComponent<BackgroundObject>();
		background.sprite = background.gameObject.AddComponent<SpriteRenderer>();
		new GameObject("BackgroundSpawner").AddComponent<BackgroundSpawner>().prefab = background;
		// Size is the uniform scale, which the physics stub reads as a sphere's diameter. Rock 3
		// is 2.5 across, so it touches a unit-scale body whose centre is closer than (2.5 + 1) / 2
		// = 1.75.
		Rock("Rock 1", 1.5f, 2);
		Rock("Rock 2", 1, 1);
		Rock("Rock 3", 2.5f, 6);
	}

	static void Rock(string name, float size, float mass)
	{
		var go = new GameObject(name);
		go.transform.localScale = Vector3.one * size;
		var body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		Grabbable(go, body);
		go.AddComponent<RepeatObject>().setRandomPos = true;
		var speedColor = go.AddComponent<SpeedColor>();
		speedColor.rigbod = body;
		speedColor.sprite = go.AddComponent<SpriteRenderer>();
		// Show also finds the rocks through this component.
		go.AddComponent<MissileTarget>();
	}

	// A body that can be grabbed, and its SyncRigbod.
	static SyncRigbod Grabbable(GameObject go, Rigidbody body)
	{
		// One SyncRigbod per body, shared with Grabbable and returned so that CharacterPrefab can
		// give the same instance to GrabBehavior.
		var sync = go.AddComponent<SyncRigbod>();
		sync.rigbod = body;
		var grabbable = go.AddComponent<Grabbable>();
		grabbable.rigbod = body;
		grabbable.sync = sync;
		return sync;
	}

	/// <summary>
	/// The character template. One Rigidbody feeds every physics component, and one LineRenderer is
	/// shared by SpeedColor and GrabbingArm, so the arm position that Show prints comes from the
	/// same line SpeedColor holds.
	/// </summary>
	static Character CharacterPrefab()
	{
		var go = new GameObject("Character", true);
		var body = go.AddComponent<Rigidbody>();
		var character = go.AddComponent<Character>();
		character.setColor = true;
		character.rigbod = body;
		character.sprite = go.AddComponent<SpriteRenderer>();
		character.nameTag = Text(go, "Name Tag");
		character.scoreText = Text(go, "Score");
		go.AddComponent<RepeatObject>();
		var forceHandler = go.AddComponent<ForceHandler>();
		forceHandler.rigbod = body;
		var sync = Grabbable(go, body);
		var line = go.AddComponent<LineRenderer>();
		var speedColor = go.AddComponent<SpeedColor>();
		speedColor.centerCandidate = true;
		speedColor.rigbod = body;
		speedColor.line = line;
		speedColor.forceHandler = forceHandler;
		var grab = go.AddComponent<GrabBehavior>();
		grab.rigbod = body;
		grab.grabRadius = 1;
		grab.force = 20;
		grab.dampner = 2;
		// This is the button that the command "button 1" presses.
		grab.mouseIndex = 1;
		grab.forceHandler = forceHandler;
		grab.sync = sync;
		var arm = go.AddComponent<GrabbingArm>();
		arm.grabBhvr = grab;
		arm.line = line;
		var launcher = go.AddComponent<MissileLauncher>();
		launcher.rigbod = body;
		launcher.missilePrfb = MissilePrefab();
		return character;
	}

	static TextMeshProUGUI Text(GameObject parent, string name)
	{
		var go = new GameObject(name, true);
		// The text object is parented under the character, and its text component is returned for
		// Character to hold.
		go.transform.parent = parent.transform;
		return go.AddComponent<TextMeshProUGUI>();
	}

	static Missile MissilePrefab()
	{
		var go = new GameObject("Missile", true) { tag = "missile" };
		go.transform.localScale = Vector3.one * 0.3f;
		var missile = go.AddComponent<Missile>();
		missile.rigbod = go.AddComponent<Rigidbody>();
		missile.rigbod.mass = 0.2f;
		go.AddComponent<RepeatObject>();
		go.AddComponent<SpriteRenderer>();
		return missile;
	}

	// One typed command; a line it can't read gets a message and changes nothing.
	public static void Run(string line)
	{
		line = line.Trim();
		// Runs of spaces count as one, so "key  left   down" still reads as three words.
		var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		if (!Try(words, line)) System.Console.WriteLine("Can't read: " + line);
	}

	static bool Try(string[] w, string line)
	{
		// down is true only when the third word is "down"; press is true for "down" or "up". So
		// "key left up" releases the left arrow.
		bool down = w.Length == 3 && w[2] == "down";
		bool press = w.Length == 3 && (down || w[2] == "up");
		var number = CultureInfo.InvariantCulture;
		// An empty or blank line gives an empty first word, which matches no case, so the message
		// is printed.
		switch (w.Length > 0 ? w[0] : "")
		{
			case "host" when w.Length == 1:
				menu.hostButton.onClick.Invoke();
				return true;
			case "join" when w.Length == 1:
				menu.joinButton.onClick.Invoke();
				return true;
			case "scene" when w.Length == 2 && int.TryParse(w[1], out int index):
				menu.SetScene(index);
				return true;
			case "name" when w.Length > 1:
				// The line was trimmed and starts with "name", so Substring(4) keeps the rest with
				// its inner spaces: "name  Red Fox" gives "Red Fox".
				playerManager.PlayerName = line.Substring(4).Trim();
				return true;
			case "key" when press && keys.ContainsKey(w[1]):
				Input.SetKey(keys[w[1]], down);
				return true;
			case "button" when press && (w[1] == "0" || w[1] == "1"):
				Input.SetKey(w[1] == "0" ? KeyCode.Mouse0 : KeyCode.Mouse1, down);
				return true;
			// The invariant culture makes 1.5 read as one and a half whatever the machine's
			// locale.
			case "mouse" when w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, number, out float x) && float.TryParse(w[2], NumberStyles.Float, number, out float y):
				Input.mousePosition = new Vector3(x, y, 0);
				return true;
			// "frames 0" is accepted and runs nothing; a negative count fails the guard and prints
			// the message.
			case "frames" when w.Length == 2 && int.TryParse(w[1], out int frames) && frames >= 0:
				for (int i = 0; i < frames; i++) Engine.Frame();
				return true;
			case "show" when w.Length == 1:
				System.Console.Write(Show());
				return true;
		}
		return false;
	}

	// What the screen shows.
	public static string Show()
	{
		// Output order is the leaderboard text, one line per character, then rocks and missiles,
		// then the camera and the background summary.
		string text = leaderboard.board.text;
		foreach (var c in Character.all)
		{
			var grab = c.GetComponent<GrabBehavior>();
			text += $"character {c.nameTag.text}: score {c.scoreText.text}, at {c.transform.position}, colour {c.sprite.color}, ammo {c.GetComponent<MissileLauncher>().amo}, "
				+ $"grabbing {(grab.grabTarget ? grab.grabTarget.gameObject.name : "nothing")}, arm to {c.GetComponent<GrabbingArm>().line.GetPosition(1)}\n";
		}
		// Rocks are found by their MissileTarget and missiles by their Missile component. Both
		// kinds built here carry the SpriteRenderer whose colour is printed.
		var bodies = Object.FindObjectsOfType<MissileTarget>().Select(t => t.gameObject).Concat(Object.FindObjectsOfType<Missile>().Select(m => m.gameObject));
		foreach (var go in bodies)
			text += $"{go.name} at {go.transform.position}, colour {go.GetComponent<SpriteRenderer>().color}\n";
		var background = Object.FindObjectsOfType<BackgroundObject>();
		// The background counts as showing when any one sprite is enabled, and hidden when none is
		// or there are no background objects.
		return text + $"camera at {Camera.main.transform.position}\nbackground: {background.Length} objects, {(background.Any(b => b.sprite.enabled) ? "showing" : "hidden")}\n";
	}
}
