// A stand-in for the Unity player, which is not here: it does the player's part and no more. It builds the MainMenu and Gameplay scenes in code,
// starts in MainMenu and runs frames of 1/50 s from commands typed on standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game from text commands. Open registers the two scene builders, makes Application.Quit
/// set quit, loads MainMenu and runs one frame to build it. Main then passes each line to Run and
/// prints State after it, until input ends or quit is set. Run turns a key or wait into frames with
/// Input set, list into a dump of active objects, and any other word into a call of a same-named
/// public method on a behaviour.
/// </summary>
public static class Host
{
	const float FrameTime = 1 / 50f;
	static readonly string[] keys = { "space", "c", "r", "e", "q", "escape", "a", "d", "left", "right" };
	static readonly string[] shown = { "MainMenu", "OptionsMenu", "HTPpopup", "CreditsPopup", "ShowOnDeath", "ShowOnPause", "OnScreenControlsPanel", "XButton", "cam1", "cam2" };
	public static bool quit;

	public static void Main()
	{
		Open();
		Console.WriteLine(State());
		string line;
		while (!quit && (line = Console.ReadLine()) != null)
		{
			Run(line);
			Console.WriteLine(State());
		}
	}

	public static void Open()
	{
		SceneManager.builders["MainMenu"] = MainMenu;
		SceneManager.builders["Gameplay"] = Gameplay;
		Application.quitting += () => quit = true;
		// Cleared because Open can run again after a quit, as the tests do; otherwise Main would
		// stop at once.
		quit = false;
		SceneManager.LoadScene("MainMenu");
		// LoadScene only records the name; this frame builds MainMenu and then calls Start on its
		// behaviours.
		Engine.Frame(FrameTime);
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string word = words.FirstOrDefault();
		// A second word is a frame count, as in "d 60"; int.Parse throws on anything else there.
		int frames = words.Length > 1 ? int.Parse(words[1]) : 1;
		if (word == "wait" || keys.Contains(word))
		{
			for (int i = 0; i < frames; i++)
			{
				Input.held = word == "wait" ? null : word;
				// pressed is set only on the first frame, so GetKeyDown is true once per command
				// while GetKey stays true throughout.
				Input.pressed = i == 0 ? Input.held : null;
				Engine.Frame(FrameTime);
			}
			Input.held = Input.pressed = null;
		}
		else if (word == "list")
		{
			foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
			{
				Console.WriteLine($"{o.name} {o.tag} {o.transform.position} {o.transform.forward} {o.GetComponent<Renderer>()?.sharedMaterial?.name}");
			}
		}
		else if (word != null)
		{
			Button(word);
		}
	}

	static void Button(string word)
	{
		foreach (MonoBehaviour behaviour in Engine.objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
		{
			// DeclaredOnly leaves out inherited methods, and the first behaviour in object order
			// that declares the name is the one called.
			MethodInfo method = behaviour.GetType().GetMethod(word, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (method != null)
			{
				// Invoked inside a frame after the time step, so a scene load or Destroy it asks
				// for is applied before that frame ends.
				Engine.Frame(FrameTime, () => method.Invoke(behaviour, null));
				return;
			}
		}
		Console.WriteLine("unknown command: " + word);
	}

	public static GameObject Named(string name)
	{
		return Engine.objects.FirstOrDefault(o => o.name == name);
	}

	public static string State()
	{
		GameObject player = GameObject.FindWithTag("Player");
		// Newlines become spaces to keep State on one line; MainMenu has no HUD, which shows as
		// "-".
		string hud = Named("HUD")?.GetComponent<Text>().text?.Replace("\n", " ");
		string active = string.Join(" ", shown.Where(name => Named(name)?.activeInHierarchy == true));
		return $"{hud ?? "-"} | player {player?.transform.position} {player?.GetComponent<Renderer>().sharedMaterial?.name} | active: {active} | timeScale {Time.timeScale} gravity {Physics.gravity} pause {AudioListener.pause}";
	}

	static void MainMenu()
	{
		Make("UIManager").AddComponent<UIManager>();
		foreach (string panel in shown.Take(4))
		{
			Make(panel, panel);
		}
	}

	static void Gameplay()
	{
		GameObject player = Item("Player", "Player", null, 1);
		player.AddComponent<AudioSource>();
		PlayerLogic logic = player.AddComponent<PlayerLogic>();
		// Each public AudioClip field of PlayerLogic gets a 10 s clip named after the field; that
		// name is what AudioSource prints as a sound line.
		foreach (FieldInfo clip in typeof(PlayerLogic).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			clip.SetValue(logic, new AudioClip { name = clip.Name, length = 10 });
		}
		Make("ShowOnDeath", "ShowOnDeath");
		Make("ShowOnPause", "ShowOnPause");
		Make("OnScreenControlsPanel");
		Make("XButton");
		GameObject hud = Make("HUD");
		hud.AddComponent<Text>();
		hud.AddComponent<UI>();
		GameController controller = Make("GameController").AddComponent<GameController>();
		controller.cam1 = Make("cam1", "MainCamera").AddComponent<Camera>();
		controller.cam2 = Make("cam2").AddComponent<Camera>();
		Transform prefabs = Make("Prefabs").transform;
		// Inactive, so its children get no Update or overlap checks and serve only as originals
		// for Instantiate.
		prefabs.gameObject.SetActive(false);
		controller.top = Make("top", "Untagged", prefabs);
		controller.top.transform.Rotate(0, 0, 180);
		controller.top.AddComponent<TileDeath>();
		controller.bot = Make("bot", "Untagged", prefabs);
		controller.bot.AddComponent<TileDeath>();
		controller.obstacle1 = Item("obstacle1", "Obstacles", prefabs, 3);
		controller.obstacle2 = Item("obstacle2", "Obstacles", prefabs, 4);
		controller.obstacle3 = Item("obstacle3", "Obstacles", prefabs, 2);
		controller.collectible = Item("collectible", "Collectibles", prefabs, 1);
		controller.healing = Item("healing", "Healing", prefabs, 1);
	}

	static GameObject Make(string name, string tag = "Untagged", Transform parent = null)
	{
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.transform.parent = parent;
		return made;
	}

	static GameObject Item(string name, string tag, Transform parent, float width)
	{
		GameObject item = Make(name, tag, parent);
		item.AddComponent<MeshRenderer>();
		item.AddComponent<Collider>().size = new Vector3(width, 1, 1);
		return item;
	}
}
