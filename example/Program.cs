// The example: builds the scenes that Unity would load, from src/ and stubs/, and plays them: the game from
// typed commands, the two DOTween examples for 4 seconds.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Program
{
	/// <summary>
	/// GameScene sets these and Command and Screen read them. They stay null until GameScene has
	/// run, and ExampleScene never sets them.
	/// </summary>
	public static Gameplay gameplay;
	public static UIController menu;
	public static HelpToggle help;
	public static SwitchToMLG mlg;
	public static CloudsController clouds;
	/// <summary>
	/// The parent of every object that Go makes without a parent. Begin replaces it for each new
	/// scene.
	/// </summary>
	static Transform root;

	public static void Main(string[] args)
	{
		// Any argument picks a tween example instead of the game: "basics" builds Basics and any
		// other word builds Sequences. Each row lists every field transform's name, position,
		// euler rotation and scale.
		if (args.Length > 0)
		{
			var shown = ExampleScene(args[0] == "basics");
			for (int i = 0; i < 8; i++)
			{
				Wait(0.5f);
				Console.WriteLine($"t {Time.time:0.0} " + string.Join(" ", shown.Select(t => $"{t.gameObject.name} {t.position} {t.rotation.eulerAngles} {t.localScale}")));
			}
			return;
		}
		GameScene();
		Console.WriteLine(Screen());
		// Stops when standard input ends, which is when ReadLine gives null.
		for (string line; (line = Console.ReadLine()) != null; )
			Console.WriteLine(Command(line));
	}

	// One player's command, then what the screen shows.
	public static string Command(string line)
	{
		// The line splits into at most two parts, so words[^1] is everything after the first space
		// ("Reset game" for "menu Reset game"). With no space it is the whole line, so "wait"
		// alone hands "wait" to float.Parse, which throws.
		var words = line.Split(' ', 2);
		switch (words[0])
		{
			case "play": Click(menu.playButton); break;
			case "mlg": Click(mlg.GetComponent<Button>()); break;
			case "help":
				// A toggle that is not interactable ignores this command, just as it would ignore
				// a click.
				if (help.helpToggle.interactable)
					help.helpToggle.isOn = !help.helpToggle.isOn;
				break;
			case "click": Input.Press(); Wait(1 / 60f); break;
			// The invariant culture makes "0.5" parse the same in every locale; 0.5 s gives 30
			// frames.
			case "wait": Wait(float.Parse(words[^1], CultureInfo.InvariantCulture)); break;
			case "menu":
				// GetMethods without flags returns only public methods. Each one whose ContextMenu
				// item equals the text is invoked with no arguments, and this happens on every
				// behaviour that has it.
				foreach (var b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
					foreach (var m in b.GetType().GetMethods())
						if (m.GetCustomAttribute<ContextMenu>()?.menuItem == words[^1])
							m.Invoke(b, null);
				break;
			default:
				return "unknown command: " + line;
		}
		return Screen();
	}

	static void Click(Button button)
	{
		if (button.interactable)
			button.onClick.Invoke();
	}

	public static void Wait(float seconds)
	{
		// Rounds to whole 60 Hz frames: 0.5 s gives 30 steps and 0.01 s gives 1. For 1/120 s the
		// 0.5 rounds to even, which is 0.
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			Engine.Frame(1 / 60f);
	}

	// The rightmost human: the one to be hit.
	public static Human Target() => UnityEngine.Object.FindObjectsOfType<Human>().MaxBy(h => h.transform.position.x);

	/// <summary>
	/// Parts that can be hidden appear only while they are visible. The angle shows while the
	/// pointer's alpha is above 0 and the power while its canvas shows. The target shows while the
	/// rightmost human differs from the current one. "0.#" prints 1 as "1" and 0.46 as "0.5".
	/// </summary>
	static string Screen()
	{
		var thrower = gameplay.thrower;
		var sounds = PlayRandomSneeze.Instance;
		var target = Target();
		var outfit = new[] { target.creator.headTarget, target.creator.shirtTarget, target.creator.bottomTarget }.Select(s => s.sprite?.name);
		// The clip names of whichever of the sneeze, reaction and song sources are playing, joined
		// with commas.
		var clips = new[] { sounds.source, sounds.reactionSource, mlg.soundMaster.songPlayer }.Where(a => a.isPlaying).Select(a => a.clip.name);
		return $"t {Time.time:0.00} score {PointCounter.Instance.textTarget.text} menu {menu.menuGroup.alpha:0.#} help {help.helpGroup.alpha:0.#}"
			+ $" countdown {thrower.countdownBar.timerImage.fillAmount:0.00}"
			+ (thrower.anglePointerImage.color.a > 0 ? $" angle {thrower.particles.transform.rotation.eulerAngles.z:0}" : "")
			+ (thrower.powerCanvas.alpha > 0 ? $" power {thrower.powerImage.fillAmount:0.00}" : "")
			+ $" human {Gameplay.currentHuman.transform.position.x:0.#}"
			+ (target != Gameplay.currentHuman ? $" target {target.transform.position.x:0.#} {string.Join("/", outfit)}" : "")
			+ $" camera {gameplay.camControl.GetComponent<Camera>().orthographicSize:0.#} clips {string.Join(",", clips)} mlg {SwitchToMLG.MLGEnabled}";
	}

	// A scene is built under an inactive root, then woken at once.
	static void Begin()
	{
		Engine.Clear();
		root = new GameObject("Scene").transform;
		root.gameObject.SetActive(false);
	}

	static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0)
	{
		var g = new GameObject(name);
		// A null parent means the scene root. x and y are local positions, and z is 0.
		g.transform.parent = parent ?? root;
		g.transform.localPosition = new(x, y, 0);
		return g;
	}

	static T Add<T>(Transform parent = null) where T : Component, new() => Go(typeof(T).Name, parent).AddComponent<T>();

	/// <summary>
	/// Gives name1 to nameN, for example sneeze1, sneeze2 and sneeze3 for a count of 3.
	/// </summary>
	static T[] Named<T>(string name, int count) where T : UnityEngine.Object, new() => Enumerable.Range(1, count).Select(i => new T { name = name + i }).ToArray();

	// A DOTween example's scene: its script, and a transform for each of its fields.
	public static Transform[] ExampleScene(bool basics)
	{
		Begin();
		Component script = basics ? Add<Basics>() : Add<Sequences>();
		// Only public Transform fields get objects. The i-th field's object goes at x = 2i + 1, so
		// 1, 3, 5 and so on.
		var fields = script.GetType().GetFields().Where(f => f.FieldType == typeof(Transform)).ToArray();
		for (int i = 0; i < fields.Length; i++)
			fields[i].SetValue(script, Go(fields[i].Name, null, 2 * i + 1).transform);
		root.gameObject.SetActive(true);
		return fields.Select(f => (Transform)f.GetValue(script)).ToArray();
	}

	public static void GameScene()
	{
		Begin();
		var camera = Add<Camera>();
		camera.transform.localPosition = new(0, 10, 0);
		gameplay = Add<Gameplay>();
		gameplay.camControl = camera.gameObject.AddComponent<CameraController>();
		clouds = Add<CloudsController>();
		clouds.clouds1 = Go("Clouds1", clouds.transform, 0, 8.7f).transform;
		clouds.clouds2 = Go("Clouds2", clouds.transform, 60, 8.7f).transform;
		var master = gameplay.masterObject = Go("Master").transform;
		gameplay.groundTarget = Go("Ground", master).transform;
		gameplay.backgroundTarget = Go("Background", master).transform;
		gameplay.characterTarget = Go("Characters", master).transform;
		gameplay.startHuman = MakeHuman(gameplay.characterTarget);
		// Layer 8 is the only bit cleared in ~(1 << 8), the mask given below to the particles'
		// collidesWith.
		gameplay.startHuman.gameObject.layer = 8;
		gameplay.humanPrefab = MakeHuman(root).gameObject;
		gameplay.humanPrefab.prefab = true;

		var thrower = gameplay.thrower = Add<ParticleThrower>();
		thrower.particles = Add<ParticleSystem>(thrower.transform);
		thrower.particles.collidesWith = ~(1 << 8);
		thrower.powerTransform = Go("Power").transform;
		thrower.powerCanvas = Add<CanvasGroup>();
		thrower.powerCanvas.alpha = 0;
		thrower.powerImage = Add<Image>();
		thrower.angleImage = Add<Image>();
		thrower.anglePointerImage = Add<Image>();
		thrower.countdownBar = Add<CountdownBarControl>();
		thrower.countdownBar.mainGroup = Add<CanvasGroup>();
		thrower.countdownBar.mainGroup.alpha = 0;
		thrower.countdownBar.timerImage = Add<Image>();

		var points = Add<PointCounter>();
		points.textTarget = Add<TextMeshProUGUI>();
		points.textTarget.text = "0";
		var sounds = Add<PlayRandomSneeze>();
		sounds.source = Add<AudioSource>();
		sounds.reactionSource = Add<AudioSource>();
		sounds.clips = Named<AudioClip>("sneeze", 3);
		sounds.hitClip = Named<AudioClip>("hit", 2);
		sounds.avoidClip = Named<AudioClip>("avoid", 2);
		sounds.mlgClips = Named<AudioClip>("mlg", 1);
		var songs = Add<SoundControl>();
		songs.songPlayer = Add<AudioSource>();
		songs.basicSong = songs.songPlayer.clip = new AudioClip { name = "song" };
		songs.mlgSong = new AudioClip { name = "mlgSong" };
		songs.songPlayer.Play();

		// The Button and SwitchToMLG share one object, which is how the mlg command reaches the
		// button through GetComponent.
		mlg = Go("MLGButton").AddComponent<Button>().gameObject.AddComponent<SwitchToMLG>();
		mlg.soundMaster = songs;
		mlg.mlgObjects = new[] { Go("MLGHat"), Go("MLGStars") };
		foreach (var o in mlg.mlgObjects)
			o.SetActive(false);
		help = Add<HelpToggle>();
		help.helpToggle = Add<Toggle>();
		help.helpGroup = Add<CanvasGroup>();
		help.helpGroup.alpha = 0;
		help.helpGroup.gameObject.SetActive(false);
		menu = gameplay.mainUI = Add<UIController>();
		menu.gameplay = gameplay;
		menu.menuGroup = Add<CanvasGroup>();
		// The play button is a child of the menu group, so deactivating the group after the fade
		// also deactivates the button.
		menu.playButton = Add<Button>(menu.menuGroup.transform);
		// Waking the scene only now lets every reference be set before anything is enabled.
		// UIController.OnEnable, for example, adds its listener to playButton, which would still
		// be null any earlier.
		root.gameObject.SetActive(true);
	}

	static Human MakeHuman(Transform parent)
	{
		var g = Go("Human", parent);
		var human = g.AddComponent<Human>();
		var animator = g.AddComponent<Animator>();
		animator.events["SneezeStart"] = new[] { "CallCurrentAction" };
		animator.events["SneezeLaunch"] = new[] { "SneezeSound", "CallCurrentAction" };
		var box = g.AddComponent<BoxCollider>();
		// The box spans x from -0.5 to 0.5 and y from 0 to 2 above the human's origin. The nose at
		// (0.4, 1.6) lies inside it, near the top.
		box.center = new(0, 1, 0);
		box.size = new(1, 2, 0);
		human.particleOrigin = Go("Nose", g.transform, 0.4f, 1.6f).transform;
		human.mlgGlasses = Go("Glasses", g.transform);
		human.mlgGlasses.SetActive(false);
		var creator = human.creator = g.AddComponent<HumanCreator>();
		creator.headTarget = Add<SpriteRenderer>(g.transform);
		creator.shirtTarget = Add<SpriteRenderer>(g.transform);
		creator.bottomTarget = Add<SpriteRenderer>(g.transform);
		creator.headSprites = Named<Sprite>("head", 3).ToList();
		creator.shirtSprites = Named<Sprite>("shirt", 3).ToList();
		creator.bottomSprites = Named<Sprite>("bottom", 3).ToList();
		return human;
	}
}
