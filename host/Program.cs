/*
 * Example host: plays the editor's part for the scripts in src/. It builds scene 0 and scene 1 in
 * code as their saved scenes would, runs frames on the engine stand-in in stubs/, and turns typed
 * commands into the panels' button presses, printing what changed after each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using Mkey;

/// <summary>
/// Runs the scripts without the editor by building scenes 0 and 1 in code, stepping frames on
/// PlayerLoop and printing only the state lines that changed. Start registers Build and Loaded as
/// SceneManager hooks and queues scene 0. Run turns one typed command into a panel method, a key
/// press or a field change, then steps a frame. Build fills the static fields that commands and
/// State read, so a command aimed at scene 1 throws on a null field until scene 1 is loaded, and
/// Main logs it. Print compares State's snapshot with the one kept in shown.
/// </summary>
public static class Program
{
	// Inspector settings of the scenes, in seconds.
	public static double videoLength = 5;
	/// <summary>
	/// frame is the seconds each step adds to Time.time; videoHold and splashHold are read only
	/// when Build makes scene 0.
	/// </summary>
	public static float videoHold = 3f, splashHold = 2f, frame = 0.1f;

	/// <summary>
	/// Set by Build as each scene is made and never cleared, so fields of an unloaded scene keep
	/// pointing at destroyed objects.
	/// </summary>
	public static VideoManager videoManager;
	public static GameObject loadingPage, soundPanel, spawnParent, coinPrefab;
	public static ChangeValueDemo changeValue;
	public static ClickChangeImage clickChangeImage;
	public static OnSetParameterImage preview;
	public static ClickChangeSound clickChangeSound;
	public static SlotController slot;
	public static SoundMasterController soundMaster;
	public static Image levelBar;
	public static MiniGameController miniGame;
	/// <summary>
	/// Spawn appends three objects per call and nothing removes them, so indexes stay stable and a
	/// destroyed one prints as gone.
	/// </summary>
	public static List<GameObject> spawned = new List<GameObject>();
	/// <summary>
	/// Name to object for every Panel call; a repeated name replaces the earlier entry, and State
	/// skips destroyed objects, so the scene 0 panels print as gone once a scene load destroys
	/// them.
	/// </summary>
	static readonly Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();
	/// <summary>
	/// The last printed snapshot; it starts empty, so the first Print lists every line.
	/// </summary>
	static Dictionary<string, string> shown = new Dictionary<string, string>();

	/// <summary>Sound slots in ChangeValueDemo.SetSound's order; 16–20 are reelSpin 0–4.</summary>
	public static readonly string[] soundNames = { "menuClick", "menuPopup", "menuCheck", "bkgMusic", "featuredMusic", "featuredBuzz", "scatter", "winCoins3", "winCoins4", "winCoins5", "bigWin", "slotRotation", "clickCredit", "clickCollect", "winFreeSpin", "slotLastSpinSound", "reelSpin0", "reelSpin1", "reelSpin2", "reelSpin3", "reelSpin4" };

	public static void Main()
	{
		Start();
		Print();
		string line;
		// The quit flag is checked before each read, so a script calling Application.Quit during a
		// frame ends the loop without waiting for input; end of input or a line of quit also ends
		// it.
		while (!Application.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// A failing command is logged and the state is still printed, since it may have
			// changed things before throwing.
			try { Run(line); }
			catch (Exception e) { Debug.Log("error: " + e.Message); }
			Print();
		}
	}

	/// <summary>A fresh player start: scene 0 is loaded.</summary>
	public static void Start()
	{
		// Reset kills every object and clears the queues and clock, so Start can begin a fresh
		// run.
		PlayerLoop.Reset();
		panels.Clear();
		spawned.Clear();
		// The hooks go in first because LoadScene only records the index; the Step below ends in
		// LoadPending, which calls Build(0) and then Loaded(0), and a dt of 0 leaves Time.time at
		// 0.
		SceneManager.sceneBuilder = Build;
		SceneManager.sceneLoaded = Loaded;
		SceneManager.LoadScene(0);
		PlayerLoop.Step(0f);
	}

	/// <summary>One typed command, then one frame.</summary>
	public static void Run(string line)
	{
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		// Parsed with the invariant culture, so 0.5 works in any locale; a non-number throws
		// FormatException.
		float value = word.Length > 1 ? float.Parse(word[1], CultureInfo.InvariantCulture) : 0f;
		// Truncates toward zero: icon 2.9 selects 2, and -0.5 gives 0.
		int n = (int)value;
		switch (word[0])
		{
			// Steps until the frames sum to within half a frame of value: with frame 0.1, wait 1
			// runs 10 steps, wait 0.06 runs one and wait 0.04 none; it returns, so no extra frame
			// follows.
			case "wait": for (float t = 0f; t < value - frame / 2; t += frame) PlayerLoop.Step(frame); return;
			// GetKeyDown sees the press during the frame stepped below, and that frame's end
			// clears it.
			case "escape": Input.Press(KeyCode.Escape); break;
			case "skip": videoManager.Sceneload(); break;
			case "icon": clickChangeImage.CalltheImageChange(n); break;
			case "background": clickChangeImage.ChangetheBackground(); break;
			case "close": clickChangeImage.CloseButton(); break;
			case "open": clickChangeImage.VisibleAtGame(); break;
			case "preview": preview.ShowButton(); break;
			case "exitpreview": preview.Exitbutton(); break;
			case "defaults": preview.SetDefaultImageshow(); break;
			case "reset": clickChangeImage.ResetButton(); break;
			case "sounds": soundPanel.SetActive(true); break;
			case "closesounds": soundPanel.SetActive(false); break;
			case "sound": clickChangeSound.ChangeTheSOund(n); break;
			case "play": clickChangeSound.PlaySelection(n); break;
			case "resetsounds": clickChangeSound.ResetAudioClip(); break;
			// Written directly, with no clamping to 0–1.
			case "fill": levelBar.fillAmount = value; break;
			case "minigame": miniGame.RunMiniGame(); break;
			case "spawn": Spawn(); break;
			// Returns before stepping, so no time passes.
			default: Debug.Log("unknown command: " + word[0]); return;
		}
		// Start, Update, coroutines and destroys all run before Print shows the result.
		PlayerLoop.Step(frame);
	}

	/// <summary>
	/// Runs inside LoadPending while SceneManager.loading is set, so AddComponent and SetActive
	/// wake nothing; every field assigned here is in place before LoadPending wakes the root
	/// objects and their Awake and OnEnable run.
	/// </summary>
	static void Build(int scene)
	{
		if (scene == 0)
		{
			var videoPanel = Panel("VideoPanel", null, true);
			var player = videoPanel.AddComponent<VideoPlayer>();
			player.length = videoLength;
			loadingPage = Panel("LoadingPage", null, false);
			loadingPage.AddComponent<AnimationLoad>().timeholding = splashHold;
			videoManager = videoPanel.AddComponent<VideoManager>();
			videoManager.video_player = player;
			videoManager.VideoPanel = videoPanel;
			videoManager.LoadingPage = loadingPage;
			videoManager.GoToNextLevel = true;
			videoManager.timeholding = videoHold;
			return;
		}
		var slotObject = new GameObject("Slot");
		slot = slotObject.AddComponent<SlotController>();
		// Twelve blank 400×300 sprites named icon0 to icon11, so Describe prints these names until
		// an image replaces them.
		slot.slotIcons = Enumerable.Range(0, 12).Select(i => new SlotIcon { iconSprite = Placeholder("icon" + i, 400, 300) }).ToArray();
		// One reel per icon, so Refreshslots shows icon i on reel i.
		slot.reels = slot.slotIcons.Select(icon => Child<SpriteRenderer>("Reel", slotObject)).ToArray();
		slot.Refreshslots();
		var spin = slotObject.AddComponent<AudioSource>();
		soundMaster = new GameObject("Sound").AddComponent<SoundMasterController>();
		// Set by reflection on the public field named soundNames[i], so the array's first 16
		// entries must match SoundMasterController's field names.
		for (int i = 0; i < 16; i++)
			typeof(SoundMasterController).GetField(soundNames[i]).SetValue(soundMaster, new AudioClip { name = soundNames[i] });
		for (int i = 0; i < 5; i++) soundMaster.reelSpin[i] = new AudioClip { name = soundNames[16 + i] };
		soundMaster.aSbkg = soundMaster.gameObject.AddComponent<AudioSource>();
		soundMaster.aSbkg.clip = soundMaster.bkgMusic;
		// Loaded plays every active AudioSource that has a clip, including this one and aSbkg.
		spin.clip = soundMaster.slotRotation;
		var background = new GameObject("Background").AddComponent<SpriteRenderer>();
		background.sprite = Placeholder("background", 1024, 768);

		// The image panel; its scripts sit on an always active object.
		var customiser = new GameObject("Customiser");
		changeValue = customiser.AddComponent<ChangeValueDemo>();
		clickChangeImage = customiser.AddComponent<ClickChangeImage>();
		changeValue.BackGroundImage = background;
		changeValue.clickchangeimage = clickChangeImage;
		var imagePanel = Panel("ImagePanel", null, true);
		clickChangeImage.ObjectTovisible = imagePanel;
		clickChangeImage.BackgroundPrefab = Panel("PanelBackdrop", null, true);
		clickChangeImage.CollectionofSprite = Images(imagePanel);
		// A new array of the icons' current sprites; reassigning a slotIcons entry later leaves
		// this array unchanged.
		clickChangeImage.PreviousCollectionofSprite = slot.slotIcons.Select(icon => icon.iconSprite).ToArray();
		clickChangeImage.GameBackground = Child<Image>("GameBackground", imagePanel);
		clickChangeImage.PreviousBackground = clickChangeImage.GameBackground.sprite = background.sprite;
		clickChangeImage.PixelDefineSection = Panel("PixelDefineSection", imagePanel, false);

		var previewPanel = Panel("PreviewPanel", null, false);
		preview = previewPanel.AddComponent<OnSetParameterImage>();
		preview.Panelset = previewPanel;
		preview.Panelsets = Panel("PreviewBackdrop", null, false);
		preview.InformImage = Images(previewPanel);

		soundPanel = Panel("SoundPanel", null, false);
		clickChangeSound = soundPanel.AddComponent<ClickChangeSound>();
		clickChangeSound.listner = soundPanel.AddComponent<AudioListener>();
		clickChangeSound.ASource = soundPanel.AddComponent<AudioSource>();
		// The 21 clips in soundNames order, so slots 16–20 hold reelSpin 0–4.
		clickChangeSound.audioCliped = Enumerable.Range(0, 21).Select(Clip).ToArray();
		clickChangeSound.ButtonClipsBrowser = new Image[21];
		clickChangeSound.SoundTextCollectionChangeFile = new Text[21];
		clickChangeSound.pauseButton = new GameObject[21];
		clickChangeSound.collectionofaudioSource = new List<AudioSource>();
		// Each button starts grey (0.6) with its sound name as label and an inactive pause object
		// under it; State calls a button white only when its green channel is exactly 1.
		for (int i = 0; i < 21; i++)
		{
			var button = clickChangeSound.ButtonClipsBrowser[i] = Child<Image>("SoundButton" + i, soundPanel);
			button.color = new Color(0.6f, 0.6f, 0.6f);
			clickChangeSound.SoundTextCollectionChangeFile[i] = Child<Text>("Label", button.gameObject);
			clickChangeSound.SoundTextCollectionChangeFile[i].text = soundNames[i];
			var pause = clickChangeSound.pauseButton[i] = new GameObject("Pause" + i);
			pause.transform.parent = button.transform;
			pause.SetActive(false);
		}

		// Passing RectTransform to the constructor makes it the transform, which the cast below
		// needs.
		var bar = new GameObject("LevelBar", typeof(RectTransform));
		((RectTransform)bar.transform).sizeDelta = new Vector2(200, 20);
		levelBar = bar.AddComponent<Image>();
		bar.AddComponent<LevelFiller>();
		miniGame = new GameObject("MiniGame").AddComponent<MiniGameController>();
		new GameObject("Creator").AddComponent<Creator>();
		spawnParent = new GameObject("Spawned");
		// Children under this parent report twice their own x and y scale in lossyScale.
		spawnParent.transform.localScale = new Vector3(2, 2, 1);
		// A prefab is never active in the hierarchy, so it is never woken, found or updated; only
		// its Instantiate copies take part.
		coinPrefab = new GameObject("Coin") { prefab = true };
		coinPrefab.AddComponent<SpriteRenderer>().sprite = Placeholder("coin", 64, 64);
	}

	/// <summary>
	/// Called after the new scene's root objects are woken and before their Start, which runs in
	/// the next step.
	/// </summary>
	static void Loaded(int scene)
	{
		if (scene != 1) return;
		clickChangeImage.LoadTheImageData();
		clickChangeSound.LoadTheAudioSystem();
		// FindObjectsOfType returns only objects active in the hierarchy, so the inactive
		// SoundPanel's source is not started here.
		foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) if (source.clip) source.Play();
	}

	/// <summary>Spawns through each of Creator's helpers.</summary>
	static void Spawn()
	{
		// Appended in the order shown, so the k-th call, counting from 0, fills indexes 3k to
		// 3k+2.
		Sprite coin = coinPrefab.GetComponent<SpriteRenderer>().sprite;
		spawned.Add(Creator.InstantiatePrefabAtPosition(coinPrefab, spawnParent.transform, new Vector3(1, 2, 0), 2f));
		spawned.Add(Creator.CreateSpriteAtPosition(spawnParent.transform, coin, new Vector3(-1, 0, 0), 0, 5).gameObject);
		spawned.Add(Creator.CreateSpriteAtPosition(null, coin, new Material { name = "glow" }, new Vector3(3, 0, 0), 1, 6).gameObject);
	}

	/// <summary>
	/// Only called from Build, so SetActive here just sets the flag without waking or disabling
	/// anything.
	/// </summary>
	static GameObject Panel(string name, GameObject parent, bool active)
	{
		var panel = new GameObject(name);
		if (parent) panel.transform.parent = parent.transform;
		panel.SetActive(active);
		panels[name] = panel;
		return panel;
	}
	static T Child<T>(string name, GameObject parent) where T : Component
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child.AddComponent<T>();
	}
	static Image[] Images(GameObject panel)
	{
		// One Image per slot icon, named Icon0 onward, showing that icon's sprite.
		return slot.slotIcons.Select((icon, i) => { var image = Child<Image>("Icon" + i, panel); image.sprite = icon.iconSprite; return image; }).ToArray();
	}
	static Sprite Placeholder(string name, int width, int height)
	{
		// Blank pixels, centre pivot, 100 pixels per unit; the name set below lets Describe tell
		// it from a loaded image.
		var sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100f);
		sprite.name = name;
		return sprite;
	}
	public static AudioClip Clip(int slotNumber)
	{
		// Slot 18 reads reelSpin[2]; values are read live from soundMaster, so State follows
		// replaced clips, and a slot above 20 throws.
		return slotNumber < 16 ? (AudioClip)typeof(SoundMasterController).GetField(soundNames[slotNumber]).GetValue(soundMaster) : soundMaster.reelSpin[slotNumber - 16];
	}

	/// <summary>A sprite by name, or by size and a hash of its pixels when loaded from a file.</summary>
	public static string Describe(Sprite sprite)
	{
		// Sprites loaded from files have an empty name, so they print as size plus the low 24 bits
		// of a 32-bit FNV-1a hash of the raw RGBA bytes, as six hex digits; the uint arithmetic
		// wraps.
		if (!sprite) return "none";
		if (sprite.name != "") return sprite.name;
		uint hash = 2166136261;
		foreach (byte b in sprite.texture.GetRawTextureData()) hash = (hash ^ b) * 16777619;
		return sprite.texture.width + "x" + sprite.texture.height + " #" + (hash & 0xffffff).ToString("x6");
	}

	static void Print()
	{
		var now = State();
		foreach (var pair in now)
			if (!shown.TryGetValue(pair.Key, out string old) || old != pair.Value) Console.WriteLine(pair.Key + ": " + pair.Value);
		foreach (var key in shown.Keys.Except(now.Keys)) Console.WriteLine(key + ": gone");
		shown = now;
	}

	static Dictionary<string, string> State()
	{
		var state = new Dictionary<string, string> { ["scene"] = SceneManager.GetActiveScene().buildIndex.ToString() };
		foreach (var panel in panels.Where(p => p.Value)) state[panel.Key] = panel.Value.activeSelf ? "shown" : "hidden";
		// Everything below reads scene 1 objects, whose fields are null before scene 1 is built.
		if (SceneManager.GetActiveScene().buildIndex != 1) return state;
		for (int i = 0; i < 12; i++)
		{
			state["reel " + i] = Describe(slot.reels[i].sprite);
			state["icon " + i] = Describe(slot.slotIcons[i].iconSprite);
			state["panel image " + i] = Describe(clickChangeImage.CollectionofSprite[i].sprite);
			state["preview image " + i] = Describe(preview.InformImage[i].sprite);
		}
		state["background"] = Describe(changeValue.BackGroundImage.sprite);
		state["panel background"] = Describe(clickChangeImage.GameBackground.sprite);
		for (int i = 0; i < 21; i++)
		{
			state["sound " + i + " " + soundNames[i]] = Clip(i) ? Clip(i).name : "none";
			state["sound button " + i] = (clickChangeSound.ButtonClipsBrowser[i].color.g == 1f ? "white" : "grey") + ", " + clickChangeSound.SoundTextCollectionChangeFile[i].text;
		}
		// Indexes of the active pause objects, space separated, empty when none.
		state["pause buttons shown"] = string.Join(" ", Enumerable.Range(0, 21).Where(i => clickChangeSound.pauseButton[i].activeSelf));
		state["playing"] = string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.gameObject.name + " " + s.clip.name));
		// Only keys present in PlayerPrefs appear, so a deleted key prints as gone.
		foreach (string key in Enumerable.Range(0, 13).Select(i => "ImageData" + i).Concat(Enumerable.Range(0, 21).Select(i => "AudioSaveFile" + i)).Append("loadThesave"))
			if (PlayerPrefs.HasKey(key)) state["saved " + key] = PlayerPrefs.GetString(key);
		state["level bar x"] = ((RectTransform)levelBar.transform).anchoredPosition.x.ToString(CultureInfo.InvariantCulture);
		for (int i = 0; i < spawned.Count; i++)
		{
			var go = spawned[i];
			var renderer = go ? go.GetComponent<SpriteRenderer>() : null;
			// A destroyed object prints as gone; otherwise its position, world scale, parent name,
			// sprite, sorting layer and order, and material name if it has one.
			state["spawned " + i] = !go ? "gone" : go.name + " at " + go.transform.position + " scale " + go.transform.lossyScale + (go.transform.parent ? " under " + go.transform.parent.name : "")
				+ ", " + Describe(renderer.sprite) + " layer " + renderer.sortingLayerID + " order " + renderer.sortingOrder + (renderer.material ? " material " + renderer.material.name : "");
		}
		return state;
	}
}
