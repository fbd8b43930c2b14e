// The engine host's part: builds the two scenes, loads "menu" and plays the commands typed on standard input:
// tap NAME, key Escape, wait S, drive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Register has to run before Load, because Load calls the builder stored under the scene name in
// Engine.scenes, and an unknown name throws.
Scenes.Register();
Engine.Load("menu");
string line;
// The loop stops when a command ends in Application.Quit, which sets Engine.quit, or when standard
// input runs out and ReadLine gives null.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
	// A split count of 2 keeps everything after the first space as one argument, so "tap Main
	// Camera" keeps the full name. An empty line gives a single empty word and falls through to
	// the help text.
	string[] words = line.Trim().Split(' ', 2);
	if (words[0] == "tap" && words.Length == 2) Engine.Tap(words[1]);
	else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key)) Engine.heldKey = key;
	else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) { Engine.Run(seconds); continue; }
	else if (words[0] == "drive") Scenes.Drive();
	else { Console.WriteLine("commands: tap NAME, key Escape, wait S, drive"); continue; }
	// After tap, key and drive, two seconds of real-time frames run so that tweens and coroutines
	// started by the command can finish. Wait and the help text skip this with continue. A held
	// key counts for the first of these frames only.
	Engine.Run(2);
}

// The two scenes, with just the objects the scripts use, set up as the engine's inspector would.
public static class Scenes
{
	public static void Register()
	{
		Engine.scenes["menu"] = Menu;
		Engine.scenes["gameplay"] = Gameplay;
	}

	// The engine's physics drives the truck; here it is put on the finish, as if the player drove there.
	public static void Drive()
	{
		// Find returns only active objects. Outside gameplay, or before the chosen truck is
		// activated, both lookups give null and the message is printed. For example, selectedCar 2
		// looks for "player2".
		GameObject truck = GameObject.Find("player" + main.selectedCar), finish = GameObject.Find("finish");
		if (truck == null || finish == null) Console.WriteLine("no truck to drive");
		else truck.transform.position = finish.transform.position;
	}

	/// <summary>
	/// Each new GameObject joins Engine.objects. Scenes are built while the engine is building, so
	/// SetActive(false) here prints nothing and wakes nothing. The parent is set first so that
	/// activeInHierarchy already follows it.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static TextMesh Label(string name, GameObject parent) => Obj(name, parent).AddComponent<TextMesh>();

	/// <summary>
	/// The Collider lets a tap reach the object, and the ObserverCollider raises the touch events.
	/// The list gathers these so that a whole group can later be switched with
	/// CommonFunctions.EnableColliders, which looks up each one's Collider.
	/// </summary>
	static ObserverCollider Button(string name, GameObject parent, List<ObserverCollider> list)
	{
		var go = Obj(name, parent);
		go.AddComponent<Collider>();
		go.AddComponent<MeshRenderer>();
		list.Add(go.AddComponent<ObserverCollider>());
		return list.Last();
	}

	static void Buttons(GameObject parent, List<ObserverCollider> list, params string[] names)
	{
		foreach (string name in names) Button(name, parent, list);
	}

	// A popup starts scaled to nothing.
	static GameObject Popup(string name, List<ObserverCollider> list, params string[] buttons)
	{
		var popup = Obj(name);
		// Zero x scale on the popup makes Engine.Touch refuse taps on all its buttons until
		// Show_PopUp scales it back to 1.
		popup.transform.localScale = new Vector3(0, 0, 0);
		Buttons(popup, list, buttons);
		return popup;
	}

	static GameObject Camera(bool followsTruck)
	{
		var cam = Obj("Main Camera");
		// Camera.main finds the camera by this tag.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// The follow camera starts disabled. The tests expect it to be enabled once the countdown
		// is over.
		if (followsTruck) cam.AddComponent<WorkShopCamera>().enabled = false;
		return cam;
	}

	// Each public field still empty gets a material, or an object of its name holding the component.
	static void Inspect(MonoBehaviour script)
	{
		// GetFields returns public fields only, static ones included, hence the IsStatic check.
		foreach (var field in script.GetType().GetFields())
		{
			// A boxed value type is never null, so only reference fields that Menu or Gameplay
			// left unset get filled.
			if (field.IsStatic || field.GetValue(script) != null) continue;
			// The Material takes the field's name, and these names are what the tests compare
			// renderer materials against.
			if (field.FieldType == typeof(Material)) field.SetValue(script, new Material(field.Name));
			else if (field.FieldType.IsSubclassOf(typeof(Component)) && field.FieldType != typeof(Transform))
				field.SetValue(script, Obj(field.Name, script.gameObject).AddComponent(field.FieldType));
		}
	}

	static void Menu()
	{
		var m = Camera(false).AddComponent<main>();
		var ui = new List<ObserverCollider>();
		var popups = new List<ObserverCollider>();
		m.goMenuUI = Obj("menuUI");
		Buttons(m.goMenuUI, ui, "btnPlay", "btnMoreGames", "btnLeaderBoard", "btnRate");
		m.trBtnSound = Button("btnSound", m.goMenuUI, ui).transform;
		Obj("img", m.trBtnSound.gameObject).AddComponent<MeshRenderer>();
		m.goVehicleUI = Obj("vehicleUI", null, false);
		m.trBtnTBack = Button("btnbacktomenu", m.goVehicleUI, ui).transform;
		m.trBtnTNext = Button("btnnextvehicle", m.goVehicleUI, ui).transform;
		m.trBtnTPrev = Button("btnprevvehicle", m.goVehicleUI, ui).transform;
		m.trBtTGo = Button("btngotolevels", m.goVehicleUI, ui).transform;
		m.trUnlockCar = Obj("unlockcar", m.goVehicleUI, false).transform;
		m.tmtruckunlockstars = Label("starsneeded", m.trUnlockCar.gameObject);
		m.goLevelUI = Obj("levelUI", null, false);
		m.trBtnLBack = Button("btnbacktoTrucks", m.goLevelUI, ui).transform;
		m.trBtnLNext = Button("btnnextLevel", m.goLevelUI, ui).transform;
		m.trBtnLPrev = Button("btnprevLevel", m.goLevelUI, ui).transform;
		m.goLevels = Obj("levels", m.goLevelUI);
		// There is one button per level, named "0" to "71" for the 72 levels. Each has a lock
		// child, an inactive unlock child and three star renderers.
		m.levels = new GameObject[CommonFunctions.totalLevels];
		for (int i = 0; i < m.levels.Length; i++)
		{
			m.levels[i] = Button(i.ToString(), m.goLevels, ui).gameObject;
			m.levels[i].tag = "level";
			Obj("lock", m.levels[i]);
			Obj("unlock", m.levels[i], false);
			for (int j = 0; j < 3; j++) Obj("star" + j, m.levels[i]).AddComponent<MeshRenderer>();
		}
		// One dot a page, then the marker that moves between them.
		m.trLevelPaging = Enumerable.Range(0, 7).Select(i => Obj(i < 6 ? "page" + i : "pagemarker", m.goLevelUI).transform).ToArray();
		// The six dots sit one unit apart from x = -2.5 to 2.5, with page 0 leftmost. The marker
		// at index 6 keeps its origin position.
		for (int i = 0; i < 6; i++) m.trLevelPaging[i].localPosition = new Vector3(i - 2.5f, -2.25f, 0);
		m.popupExit = Popup("popupExit", popups, "btnexityes", "btnexitno");
		m.popupNoAds = Popup("popupNoAds", popups, "btnnoadsback");
		m.popupunlocklevel = Popup("popupunlocklevel", popups, "btnvideoyes", "btnvideono");
		m.popupLoading = Popup("popupLoading", popups);
		m.allColliders = ui.ToArray();
		m.PopupColliders = popups.ToArray();
		// Inspect runs last, so every field assigned above is kept.
		Inspect(m);
	}

	static void Gameplay()
	{
		Camera(true);
		var g = Obj("gameplay").AddComponent<gameplay>();
		var c = Obj("controlsUI").AddComponent<controls>();
		c.Allbtn = Obj("Allbtn", c.gameObject);
		// Like a popup, Allbtn starts at zero scale, so the driving buttons can't be tapped until
		// it is scaled in.
		c.Allbtn.transform.localScale = new Vector3(0, 0, 0);
		c.dispTime = Label("txtTime", c.gameObject);
		g.dispLevel = Label("txt_Level", Obj("CamUI"));
		g.MonsterCar = new GameObject[CommonFunctions.totalMonsterTrucks];
		for (int i = 0; i < g.MonsterCar.Length; i++)
		{
			// Trucks "player0" to "player4" all start inactive.
			g.MonsterCar[i] = Obj("player" + i, null, false);
			g.MonsterCar[i].AddComponent<Vehicle2D>();
			g.MonsterCar[i].AddComponent<AudioSource>();
			foreach (string wheel in new[] { "Forward Wheel", "Back Wheel" })
			{
				Obj(wheel, g.MonsterCar[i]).AddComponent<Wheel2D>();
				Obj(wheel + "_Suspension", g.MonsterCar[i]).AddComponent<Suspension2D>();
			}
		}
		g.levels = new GameObject[CommonFunctions.totalLevels];
		for (int i = 0; i < g.levels.Length; i++)
		{
			// Level objects are numbered from 1, so index 0 is "level1". Each endpos lies at x =
			// 100 + 10 × index, for example 810 for index 71.
			g.levels[i] = Obj("level" + (i + 1), null, false);
			Obj("endpos", g.levels[i]).transform.localPosition = new Vector3(100 + 10 * i, 0, 0);
		}
		var popups = new List<ObserverCollider>();
		g.PopupLevelCleared = Popup("popuplevelcleared", popups, "btnLCNext", "btnLCRestart", "btnLChome");
		foreach (string label in new[] { "lblScore", "lblTotalscore", "lblTime" }) Label(label, g.PopupLevelCleared);
		for (int i = 0; i < 3; i++) Obj("stary" + i, g.PopupLevelCleared).transform.localScale = new Vector3(0, 0, 0);
		g.PopupGameover = Popup("popuplevelfailed", popups, "btnLFRestart", "btnLFhome");
		foreach (string label in new[] { "lblTotalscore", "lblTime" }) Label(label, g.PopupGameover);
		g.PopupGameEnd = Popup("popupgameend", popups, "btnGEhome", "btnGELevel", "btnGERateus");
		g.PopupunlockTruck = Popup("popupunlocktruck", popups, "btnUnlockTruckYes");
		g.PopupLoding = Popup("popuploading", popups);
		g.PopupColliders = popups.ToArray();
		g.finishlPos = Obj("finish");
		g.goStartSignal = Obj("startsignal");
		var board = Obj("lightboard1", g.goStartSignal);
		board.transform.localPosition = new Vector3(0, 5, 0);
		for (int i = 0; i < 4; i++) Obj("light" + i, board).AddComponent<MeshRenderer>().enabled = false;
		foreach (string scenery in new[] { "Forest", "Port", "Desert", "Rocky_desert", "Beach", "Railway" })
			typeof(gameplay).GetField(scenery).SetValue(g, Obj(scenery, null, false));
		g.matSkyBox = Enumerable.Range(0, 4).Select(i => new Material("sky" + i)).ToArray();
		Inspect(g);
	}
}
