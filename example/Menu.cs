// The start: plays Unity's part for the menu scene on the stand-in in stubs/. It builds the scene
// as the saved scene would, runs its frames and calls what each typed line names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills the shared object list; Main alternates frames with typed commands, Press resolves
/// each command through reflection on that list, and Report diffs every object's State string
/// against the last snapshot. PlayerPrefs and static fields are not reset here, so they carry over
/// between Builds.
/// </summary>
public static class Menu {

	/// <summary>
	/// Creates the menu scene's objects with their components, sets the public fields and switches
	/// off what a button opens later. Art is blank placeholders named by what they are. The scripts
	/// run from the first frame on, as in Unity.
	/// </summary>
	public static void Build () {
		// Clears the objects, the pending coroutines and the clock, so a second Build, as each
		// test does, leaves nothing of the previous scene for FindObjectsOfTypeAll to return.
		Host.NewScene ();
		GameObject canvas = Add ("Canvas", null);
		GameObject mainMenu = Add ("Main menu", canvas);
		GameObject background = Add ("Background", canvas);
		GameObject mainCamera = Add ("Main camera", null);
		GameObject sound = Add ("Sound", null);
		sound.AddComponent<AudioSource> ();
		SoundController soundController = sound.AddComponent<SoundController> ();
		soundController.menuMusic = new AudioClip { name = "Menu music" };
		soundController.buttonSound = new AudioClip { name = "Button sound" };
		// Each frame wakes every script before starting any, so AdsManager.Instance is set before
		// the first Start runs, even though Ads is built after Canvas.
		Add ("Ads", null).AddComponent<AdsManager> ();

		// Panels built off keep their scripts asleep: a later SetActive(true) runs Awake and
		// OnEnable at once, and Start follows on the next frame.
		GameObject levels = Add ("Level selection", canvas, false);
		LevelSelection levelSelection = levels.AddComponent<LevelSelection> ();
		levelSelection.levelList = Many ("Level", 10, levels, true);
		foreach (GameObject level in levelSelection.levelList) {
			level.AddComponent<Button> ();
			level.AddComponent<Image> ();
		}
		levelSelection.totalObjectivesList = Many ("Objective", 3, levels, true);
		levelSelection.LevelImgList = new [] { "Level sprite 0", "Level sprite 1", "Level sprite 2", "Lock sprite" }
			.Select (name => new Sprite { name = name }).ToArray ();
		levelSelection.Mylevelarray = Many ("Mylevelarray", 3, levels, true);
		levelSelection.playBtn = Add ("Play", levels, false);
		levelSelection.mainMenuPanel = mainMenu;
		levelSelection.bg = background;

		GameObject loadingScreen = Add ("Loading", canvas, false);
		Loading loading = loadingScreen.AddComponent<Loading> ();
		loading.ProgressBarPanel = Add ("Bar panel", loadingScreen);
		loading.ProgressBarSlider = Add ("Bar", loading.ProgressBarPanel).AddComponent<Image> ();
		loading.ProgressBarSlider.fillAmount = 0;
		loading.continueBtn = Add ("Loading continue", loadingScreen, false);
		loading.levelNo = Add ("Level heading", loadingScreen).AddComponent<Text> ();

		GameObject vehicles = Add ("Vehicle selection", canvas, false);
		levelSelection.vehicleSelectionPanel = vehicles;
		VehicleSelection vehicleSelection = vehicles.AddComponent<VehicleSelection> ();
		vehicleSelection.vehicleList = Many ("Vehicle", 6, vehicles, false);
		// Each body, such as Vehicle 2 body, is on but sits under a vehicle that is off, so it
		// counts as on screen only while its vehicle is.
		vehicleSelection.vehicleBodyList = vehicleSelection.vehicleList.Select (vehicle => Add (vehicle.name + " body", vehicle)).ToArray ();
		foreach (GameObject body in vehicleSelection.vehicleBodyList) {
			body.AddComponent<MeshRenderer> ();
		}
		// Five materials with textures named Colour 0 texture to Colour 4 texture; each renderer
		// starts with its own untextured material, which State prints as texture none.
		vehicleSelection.vehicleColorList = Enumerable.Range (0, 5)
			.Select (i => new Material { mainTexture = new Texture { name = "Colour " + i + " texture" } }).ToArray ();
		vehicleSelection.loadingPanel = loadingScreen;
		vehicleSelection.vehicleSelection_UI = vehicles;
		vehicleSelection.MsgPopUp = Add ("Message pop-up", vehicles, false);
		vehicleSelection.carsPanel = Add ("Cars panel", vehicles, false);
		vehicleSelection.mainCam = mainCamera;
		vehicleSelection.EnergyMsg = Add ("Energy message", vehicles).AddComponent<Text> ();
		vehicleSelection.vehicle_LowerLockList = Many ("Lower lock", 6, vehicles, true);
		vehicleSelection.ColorBtnList = Many ("Colour lock", 5, vehicles, true);
		vehicleSelection.ColorList = Many ("Colour", 5, vehicles, true);
		foreach (GameObject color in vehicleSelection.ColorList) {
			color.AddComponent<Button> ();
		}
		vehicleSelection.vehicle_CenterLock = Add ("Centre lock", vehicles);
		vehicleSelection.buyBtn = Add ("Buy", vehicles);
		vehicleSelection.continueBtn = Add ("Continue", vehicles);
		vehicleSelection.continueBtn.AddComponent<Button> ();
		vehicleSelection.vehicleBuy_txt = Add ("Price", vehicles).AddComponent<Text> ();
		vehicleSelection.StatsList = Many ("Stats", 6, vehicles, false);
		vehicleSelection.purchasingPopUp = Add ("Purchase pop-up", vehicles, false);
		// The pop-up is off, so its Start, which looks up SoundController and VehicleSelection,
		// runs on the first frame after it is switched on; a frame must pass before YesBtnClicked
		// can reach VehicleSelection.
		vehicleSelection.purchasingPopUp.AddComponent<PurchasingPopUp> ();

		GameObject settings = Add ("Settings", canvas, false);
		OptionsUIController options = settings.AddComponent<OptionsUIController> ();
		options.btnOn_Img = new Sprite { name = "On" };
		options.btnOff_Img = new Sprite { name = "Off" };
		options.checkboxOn = new Sprite { name = "Checked" };
		options.checkboxOff = new Sprite { name = "Unchecked" };
		options.music_Img = Add ("Music button", settings).AddComponent<Image> ();
		options.sound_Img = Add ("Sound button", settings).AddComponent<Image> ();
		options.tilt_Img = Add ("Tilt checkbox", settings).AddComponent<Image> ();
		options.button_Img = Add ("Buttons checkbox", settings).AddComponent<Image> ();

		UIController ui = canvas.AddComponent<UIController> ();
		ui.totalCash = Add ("Total cash", mainMenu).AddComponent<Text> ();
		ui.totalScore = Add ("Total score", mainMenu).AddComponent<Text> ();
		ui.CamPosition = mainCamera.transform;
		ui.canvas = canvas;
		ui.levelSelection = levelSelection;
		ui.levelSel = levels;
		ui.storeUI = Add ("Store", canvas, false);
		ui.freeCash = Add ("Free cash", canvas, false);
		ui.moreGames = Add ("More games", canvas, false);
		ui.unlockAll_txt = Add ("Unlock all", mainMenu).AddComponent<Text> ();
	}

	/// <summary>
	/// Sets the parent and the switch before any component exists; SetActive acts only on a change,
	/// so a new object given on=true is left untouched, and no script runs during Build.
	/// </summary>
	static GameObject Add (string name, GameObject parent, bool on = true) {
		GameObject obj = new GameObject (name);
		obj.transform.SetParent (parent?.transform, false);
		obj.SetActive (on);
		return obj;
	}

	static GameObject[] Many (string name, int count, GameObject parent, bool on) {
		return Enumerable.Range (0, count).Select (i => Add (name + " " + i, parent, on)).ToArray ();
	}

	/// <summary>
	/// Runs 2 s of frames, prints what is on screen, then takes a line at a time until the input
	/// ends, and quits as Unity does when the player quits.
	/// </summary>
	public static void Main () {
		Build ();
		Frames ();
		// An empty before makes every object new, so the first report lists all that are on
		// screen.
		Dictionary<GameObject, string> before = Report (new Dictionary<GameObject, string> ());
		string line;
		// ReadLine gives null at the end of input; blank lines run no frames and print nothing.
		while ((line = Console.ReadLine ()?.Trim ()) != null) {
			if (line != "") {
				Console.WriteLine ("> " + line);
				Press (line);
				Frames ();
				before = Report (before);
			}
		}
		// Quit reaches only scripts on active objects; a NowDate that was never stored prints as
		// empty.
		Host.Quit ();
		Console.WriteLine ("quit; NowDate stored: " + PlayerPrefs.GetString ("NowDate"));
	}

	/// <summary>
	/// 2 s of frames, at 1/60 s a frame.
	/// </summary>
	static void Frames () {
		for (int i = 0; i < 120; i++) {
			Host.RunFrame ();
		}
	}

	/// <summary>
	/// A line is "Target.Method [arguments]". Target is the class of a script on an object that is
	/// on, else the name of an object, else a class with static members; a static field takes the
	/// argument, if any, and is printed.
	/// </summary>
	static void Press (string line) {
		// The lazy target stops at the first dot whose remainder is a word running to the end or
		// to a space, so "Main menu.SetActive false" splits into Main menu, SetActive and false,
		// and a target may itself hold dots.
		Match match = Regex.Match (line, @"^(.+?)\.(\w+)(?: (.*))?$");
		if (!match.Success) {
			Console.WriteLine ("a line is Target.Method [arguments]");
			return;
		}
		string target = match.Groups [1].Value, member = match.Groups [2].Value;
		// An absent argument group splits into no arguments; since arguments are split on spaces,
		// none can contain one.
		string[] args = match.Groups [3].Value.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// A script needs only its own object to be on, with parents unchecked; an object matches
		// by name whether on or off. The first match in creation order wins.
		object instance = Resources.FindObjectsOfTypeAll<Component> ().FirstOrDefault (c => c.GetType ().Name == target && c.gameObject.activeSelf)
			?? (object) Resources.FindObjectsOfTypeAll<GameObject> ().FirstOrDefault (o => o.name == target);
		// A matched object makes the type GameObject, so "Store.SetActive true" switches Store on;
		// otherwise a class of this assembly with that name serves static calls.
		Type type = instance?.GetType () ?? typeof (Menu).Assembly.GetTypes ().FirstOrDefault (t => t.Name == target);
		// Overloads are told apart by argument count alone; the first public method with that name
		// and count wins.
		MethodInfo method = type?.GetMethods ().FirstOrDefault (m => m.Name == member && m.GetParameters ().Length == args.Length);
		FieldInfo field = type?.GetField (member, BindingFlags.Public | BindingFlags.Static);
		try {
			if (type == null) {
				Console.WriteLine ("no object on and no class named " + target);
			} else if (method != null && (method.IsStatic || instance != null)) {
				// Conversion uses the invariant culture, so "0.5" becomes 0.5f on any locale; text
				// that does not convert throws into the catch.
				object[] values = method.GetParameters ().Select ((p, i) => Convert.ChangeType (args [i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray ();
				object result = method.Invoke (instance, values);
				if (method.ReturnType != typeof (void)) {
					Console.WriteLine ("= " + result);
				}
			} else if (method != null) {
				// Matched by class name only: no script of that class is on to run an instance
				// method.
				Console.WriteLine (target + " is not on");
			} else if (field != null && args.Length <= 1) {
				if (args.Length == 1) {
					field.SetValue (null, Convert.ChangeType (args [0], field.FieldType, CultureInfo.InvariantCulture));
				}
				Console.WriteLine ("= " + field.GetValue (null));
			} else {
				Console.WriteLine ("no " + member + " with " + args.Length + " argument(s) on " + target);
			}
		} catch (Exception e) {
			// Invoke wraps the called method's exception, so the inner one carries its message;
			// conversion errors have no inner exception and print as they are.
			Console.WriteLine ("failed: " + (e.InnerException ?? e).Message);
		}
	}

	/// <summary>
	/// Prints each object whose shown state changed since before, and each new one that is on
	/// screen: an object is on when it and the objects above it are on.
	/// </summary>
	static Dictionary<GameObject, string> Report (Dictionary<GameObject, string> before) {
		Dictionary<GameObject, string> now = Resources.FindObjectsOfTypeAll<GameObject> ().ToDictionary (o => o, State);
		foreach (KeyValuePair<GameObject, string> entry in now) {
			// A known object prints whenever its string changed, including when it goes off; a new
			// one, such as a clone, prints only if it is on screen.
			if (before.TryGetValue (entry.Key, out string old) ? old != entry.Value : OnScreen (entry.Key)) {
				Console.WriteLine ("  " + entry.Value);
			}
		}
		return now;
	}

	static bool OnScreen (GameObject obj) {
		return obj.activeSelf && (obj.transform.parent == null || OnScreen (obj.transform.parent.gameObject));
	}

	static string State (GameObject obj) {
		string state = obj.name + (OnScreen (obj) ? ": on" : ": off");
		Text text = obj.GetComponent<Text> ();
		Image image = obj.GetComponent<Image> ();
		Button button = obj.GetComponent<Button> ();
		MeshRenderer body = obj.GetComponent<MeshRenderer> ();
		AudioSource audio = obj.GetComponent<AudioSource> ();
		if (text) {
			state += ", text \"" + text.text + "\"";
		}
		if (image) {
			// Fill shows only below 1, with two decimals: 0.5 prints as fill 0.50.
			state += (image.sprite ? ", sprite " + image.sprite.name : "")
				+ (image.fillAmount < 1 ? ", fill " + image.fillAmount.ToString ("0.00", CultureInfo.InvariantCulture) : "");
		}
		if (button) {
			state += button.interactable ? ", pressable" : ", not pressable";
		}
		if (body) {
			state += ", texture " + (body.material.mainTexture ? body.material.mainTexture.name : "none");
		}
		if (audio) {
			// played counts Play and PlayOneShot alike, so a button sound raises the count while
			// the music keeps playing.
			state += (audio.isPlaying ? ", plays " + audio.clip.name : ", silent") + ", " + audio.played.Count + " played"
				+ (audio.played.Count > 0 ? " (last: " + audio.played.Last ().name + ")" : "");
		}
		return state;
	}
}
