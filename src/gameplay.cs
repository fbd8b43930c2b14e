/*
 * Runs one level of a side-scrolling truck race, from the countdown through the clear or fail
 * screens. Awake and Start pick the level, truck, scenery and skybox from main's static selection.
 * A coroutine then runs the light countdown before startGame starts the stopwatch. Each frame,
 * Update compares the truck's x position with the finish marker and checks the remaining time from
 * controls. ShowGameCleared or Showgameover then settles stars, cash and unlocks, and opens
 * popups. Popup buttons chain through Hide_PopUp, showLoading and a scene load that is named by a
 * string.
 */
using System;
using System.Text;
using System.Collections;

using UnityEngine;

public class gameplay : MonoBehaviour
{
	/// <summary>
	/// Holds up to three star objects for starAnim, one per star index.
	/// </summary>
	private GameObject[] gos = new GameObject[3];
	/// <summary>
	/// Formats minutes and seconds as two digits each, e.g. 1 min 5 s gives "01:05".
	/// </summary>
	private const string strTIME = "{0:D2}:{1:D2}";
	public ObserverCollider[] PopupColliders;
	private Vehicle2D _vehicle;
	private Wheel2D Objwheel;
	private Wheel2D ObjWheel2;
	public GameObject[] MonsterCar;
	public GameObject[] levels;
	private controls ObjControls;
	public GameObject PopupGameover;
	public GameObject PopupLevelCleared;
	public GameObject PopupLoding;
	public GameObject PopupGameEnd;
	public GameObject PopupunlockTruck;

	public TextMesh dispLevel;
	public TextMesh textCountDown;
	public TextMesh tmUnlockTruckMsg;
	public TextMesh tmGOCash;
	public TextMesh tmTotalStar;

	/// <summary>
	/// These static flags are shared with other scripts and outlive a scene reload, so Awake and
	/// the countdown set them again for each run.
	/// </summary>
	public static bool isGamePaused;
	public static bool isLoading;
	public static bool isCountDown;
	public static bool isTruckUnlocked;
	public static bool isGameStopped;

	public GameObject finishlPos;
	public GameObject goStartSignal;
	public GameObject goBurnTruck;

	public GameObject Forest;
	public GameObject Port;
	public GameObject Desert;
	public GameObject Rocky_desert;
	public GameObject Beach;
	public GameObject Railway;

	public static float Leveltime;
	private float countDown;

	private Vehicle2D objvehicle;
	private Suspension2D ObjJoint;
	private Suspension2D ObjJoint2;

	public Material[] matSkyBox;
	public TimeSpan tsTotalTime;
	public double totalTime;
	/// <summary>
	/// Next star index for starAnim to reveal; it carries over between calls.
	/// </summary>
	private int cnt = 0;
	private int targetTime = 0;
	private int addStars = 0;
	private int addCashAmount = 0;
	private int tmcash;
	private int tmstar;
	private int remainingstars;
	public int cntStars = 0;

	public Material matBtnNormal;
	public Material matBtnPress;

	// Sound FX
	public AudioSource aubutton;
	public AudioSource aubg,auDestroysound,auGameOverWokal,auWinWokal,auGameOverSound,auWinSound ;
	public AudioSource auCollisionMetal, auCollisionWooden, auCollisionStone, auNOS, auLighBeep;
	private string leaderboardID = string.Empty;

	void Awake()
	{
		// The flags and counters are reset here because restarting reloads this same scene while
		// the static values keep their old state.
		isGameStopped = false;
		cnt=0;
		cntStars = 0;
		// Displayed levels count from 1 while selectedLevel counts from 0, so index 4 shows
		// "LEVEL: 5".
		dispLevel.text = "LEVEL: " + (main.selectedLevel+1).ToString ();
		levels[main.selectedLevel].SetActive(true);
		MonsterCar[main.selectedCar].SetActive(true);
		isTruckUnlocked = false;
		// int.Parse throws if the stored "level{n}time" entry is not numeric; this value becomes
		// the time budget given to controls in Start.
		targetTime = int.Parse (CommonFunctions.getGameDictionaryData("level"+main.selectedLevel+"time"));
		Time.timeScale = 1;

		leaderboardID = CommonFunctions.HighScoresId;
	}
	void Start ()
	{
		Input.multiTouchEnabled = true;
		StartCoroutine("startCountDown");

		foreach(ObserverCollider PopupCollider in PopupColliders)
		{
			PopupCollider.TouchDown += processButtonsDown;
			PopupCollider.TouchUp += processButtonsUp;
		}

		ObjControls = GameObject.Find("controlsUI").GetComponent<controls>();
		ObjControls.targetTime = targetTime;
		dispLevel = GameObject.Find ("CamUI/txt_Level").GetComponent<TextMesh> ();

		// Scene objects are named from 1 ("level1"), so the index is shifted by one to match the
		// 0-based levels array.
		GameObject epos = GameObject.Find("level"+(main.selectedLevel+1).ToString()+"/endpos");
		finishlPos.transform.position = epos.transform.position;

		_vehicle = GameObject.Find ("player"+main.selectedCar.ToString()).GetComponent<Vehicle2D> ();
		Objwheel = GameObject.Find ("Forward Wheel").GetComponent<Wheel2D> ();
		ObjWheel2 = GameObject.Find ("Back Wheel").GetComponent<Wheel2D> ();
		ObjJoint = GameObject.Find ("Forward Wheel_Suspension").GetComponent<Suspension2D> ();
		ObjJoint2 = GameObject.Find ("Back Wheel_Suspension").GetComponent<Suspension2D> ();
		// Each environment covers 12 level indices, e.g. selectedLevel 30 falls in 24–35 and
		// activates Desert with skybox 2; indices above 71 change neither.
		if(main.selectedLevel>=0 && main.selectedLevel<=11)
		{
			Forest.SetActive(true);
			RenderSettings.skybox = matSkyBox[0];
		}
		else if(main.selectedLevel>=12 && main.selectedLevel<=23) {
			Port.SetActive(true);
			RenderSettings.skybox = matSkyBox[1];
		}
		else if(main.selectedLevel>=24 && main.selectedLevel<=35) {
			Desert.SetActive(true);
			RenderSettings.skybox = matSkyBox[2];
		}
		else if(main.selectedLevel>=36 && main.selectedLevel<=47) {
			Beach.SetActive(true);
			RenderSettings.skybox = matSkyBox[1];
		}
		else if(main.selectedLevel>=48 && main.selectedLevel<=59) {
			Railway.SetActive(true);
			RenderSettings.skybox = matSkyBox[2];
		}
		else if(main.selectedLevel>=60 && main.selectedLevel<=71) {
			Rocky_desert.SetActive(true);
			RenderSettings.skybox = matSkyBox[3];
		}
	}


	/// <summary>
	/// Blocks Update while four lights turn on one second apart. The race starts about 4.5 s after
	/// the board begins to slide in.
	/// </summary>
	private IEnumerator startCountDown()
	{
		isCountDown = true;
		iTween.MoveTo(goStartSignal.transform.FindChild("lightboard1").gameObject, iTween.Hash("y",0,"time",1.0,"easetype", iTween.EaseType.linear,"islocal", true));
		yield return new WaitForSeconds(1);
		auLighBeep.Play();
		goStartSignal.transform.FindChild("lightboard1/light0").GetComponent<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(1);
		goStartSignal.transform.FindChild("lightboard1/light1").GetComponent<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(1);
		goStartSignal.transform.FindChild("lightboard1/light2").GetComponent<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(1);
		goStartSignal.transform.FindChild("lightboard1/light3").GetComponent<MeshRenderer>().enabled = true;
		yield return new WaitForSeconds(0.5f);
		startGame();
		iTween.MoveTo(goStartSignal.transform.FindChild("lightboard1").gameObject, iTween.Hash("y",5,"time",0.5,"easetype",iTween.EaseType.easeOutBack,"islocal", true));
	}

	/// <summary>
	/// Runs when the countdown ends: it enables the follow camera and engine audio, scales the
	/// on-screen controls in and starts the stopwatch that feeds the time left.
	/// </summary>
	private void startGame()
	{
		Camera.main.GetComponent<WorkShopCamera>().enabled = true;
		_vehicle.GetComponent<AudioSource>().Play();
		iTween.ScaleTo(ObjControls.Allbtn, iTween.Hash("x",1,"y",1,"time",0.1f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal",true));

		isCountDown = false;
		ObjControls.stopWatch.Start();
	}

	void Update ()
	{
		// isGameStopped is set before either result screen opens, so each end branch runs only
		// once per run.
		if(isGameStopped || isCountDown){return;}
		// Ends the level once: the truck at or past the finish clears it, no time left fails it.
		if(vehicle.transform.position.x >= finishlPos.transform.position.x)
		{
			isGameStopped = true;
			ShowGameCleared();
		}
		else if(ObjControls.tsTimeLeft <= TimeSpan.Zero)
		{
			isGameStopped = true;
			Showgameover(0);
		}
	}

	/// <summary>
	/// Looks the truck up again by "player{selectedCar}" whenever the cached reference is null,
	/// which also covers a destroyed Unity object.
	/// </summary>
	public Vehicle2D vehicle {
		get {
			if(_vehicle == null){
				_vehicle = GameObject.Find ("player"+main.selectedCar.ToString()).GetComponent<Vehicle2D> ();
			}
			return _vehicle;
		}
	}

	/// <summary>
	/// Swaps in the pressed material and plays the click; processButtonsUp restores the normal
	/// material.
	/// </summary>
	public void processButtonsDown(ObserverTouch source)
	{
		GameObject go = source.TouchCollider.gameObject;
		go.GetComponent<Renderer>().material = matBtnPress;
		aubutton.Play();
	}

	/// <summary>
	/// Dispatches on the touched collider's object name; names that match no branch only reset the
	/// material.
	/// </summary>
	public void processButtonsUp(ObserverTouch source)
	{
		string btnname = source.TouchCollider.name;
		GameObject go = source.TouchCollider.gameObject;
		go.GetComponent<Renderer>().material = matBtnNormal;

		if(btnname == "btnLCNext")
		{
			// On the last level, Next opens the game-end popup instead of advancing and reloading.
			if(main.selectedLevel < CommonFunctions.totalLevels - 1)
			{
				main.selectedLevel++;
				Hide_PopUp(PopupLevelCleared,"restartGame");
			}
			else if(main.selectedLevel == CommonFunctions.totalLevels - 1)
			{
				CommonFunctions.Hide_PopUp(PopupLevelCleared);
				CommonFunctions.Show_PopUp(PopupGameEnd);
			}

		}
		else if(btnname == "btnLCRestart")
		{
			Hide_PopUp(PopupLevelCleared,"restartGame");
		}
		else if(btnname == "btnLChome")
		{
			Hide_PopUp(PopupLevelCleared,"showMenu");
		}
		else if(btnname == "btnLFRestart")
		{
			Hide_PopUp(PopupGameover,"restartGame");
		}
		else if(btnname == "btnLFhome")
		{
			Hide_PopUp(PopupGameover,"showMenu");
		}
		else if(btnname == "btnGEhome")
		{
			Hide_PopUp(PopupGameEnd,"showMenu");
		}
		else if(btnname == "btnGELevel")
		{
			// The static flag is set before the menu scene loads.
			controls.showLevelSelection = true;
			Hide_PopUp(PopupGameEnd,"showMenu");
		}
		else if(btnname == "btnGERateus")
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.trucksapp");
		}
		else if(btnname == "btnUnlockTruckYes")
		{
			CommonFunctions.Hide_PopUp(PopupunlockTruck);
			CommonFunctions.Show_PopUp(PopupLevelCleared);
		}
	}

	private void showMenu()
	{
		Application.LoadLevel("menu");
	}

	private void restartGame()
	{
		Application.LoadLevel("gameplay");
	}

	/// <summary>
	/// Receives the scene method name through iTween's oncompleteparams and calls it by name on
	/// this object once the loading popup has scaled in.
	/// </summary>
	private void showLoading(string method)
	{
		isLoading = true;
		iTween.ScaleTo(PopupLoding, iTween.Hash("x", 1,"y",1,"time",0.25f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal",true,"oncomplete",method,"oncompletetarget",gameObject));
	}

	/// <summary>
	/// Starts the close chain: shrink this popup, then showLoading(argument), then restartGame or
	/// showMenu. The argument must match a method name on this component.
	/// </summary>
	public void Hide_PopUp(GameObject Hide,string argument)
	{
		iTween.ScaleTo(Hide, iTween.Hash("x", 0,"y",0,"time",0.15,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal", true,"oncomplete", "showLoading","oncompleteparams", argument,"oncompletetarget",gameObject));
	}
	
	/// <summary>
	/// The delay only postpones the popup's scale-in. Update passes 0.
	/// </summary>
	public void Showgameover(float delay)
	{
		AllSoundOff();
		StartCoroutine("gameOverSound");

		ObjControls.isGameOver = true;
		ObjControls.stopWatch.Stop();
		// Mutes the level sounds, freezes the stopwatch and hides the controls before filling the
		// failure labels.
		_vehicle.GetComponent<AudioSource>().Stop();
		iTween.ScaleTo(ObjControls.Allbtn, iTween.Hash("x",0,"y",0,"time",0.25f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal",true));
		
		GameObject.Find("popuplevelfailed/lblTotalscore").GetComponent<TextMesh>().text = "TotalScore - "+PlayerPrefs.GetInt("cash");
		GameObject.Find("popuplevelfailed/lblTime").GetComponent<TextMesh>().text = "Time - "+ObjControls.dispTime.text;
		iTween.ScaleTo(PopupGameover, iTween.Hash("x", 1,"y",1,"time",0.5f,"easetype",iTween.EaseType.easeOutBack, "ignoretimescale",true,"islocal",true,"delay",delay));
	}

	public void ShowGameCleared()
	{
		AllSoundOff();
		ObjControls.isLevelCleared = true;
		ObjControls.stopWatch.Stop();
		_vehicle.GetComponent<AudioSource>().Stop();
		// Seconds left are truncated before banding, e.g. 7.8 s becomes 7, giving 2 stars and 200
		// cash. Under 2 s, none of the bands match, so the reset values stay.
		if((int)ObjControls.tsTimeLeft.TotalSeconds >= 2 && (int)ObjControls.tsTimeLeft.TotalSeconds <5)
		{
			addCashAmount = 100;
			cntStars = 1;
		}
		if((int)ObjControls.tsTimeLeft.TotalSeconds >= 5 && (int)ObjControls.tsTimeLeft.TotalSeconds <10)
		{
			addCashAmount = 200;
			cntStars = 2;
		}
		if((int)ObjControls.tsTimeLeft.TotalSeconds >= 10)
		{
			addCashAmount = 300;
			cntStars = 3;
		}
		int savedstar = int.Parse(CommonFunctions.getGameDictionaryData("level"+main.selectedLevel+"star"));
		// Only an improvement counts: a level saved at 1 star and now cleared with 3 adds 2 to
		// "totalstars". A lower result leaves both stores unchanged.
		if(savedstar < cntStars)
		{
			CommonFunctions.changeGameDictionary("level"+main.selectedLevel+"star",cntStars.ToString());
			PlayerPrefs.SetInt("totalstars",PlayerPrefs.GetInt("totalstars") + cntStars - savedstar);
		}
		tmGOCash.text = addCashAmount.ToString();
		PlayerPrefs.SetInt("cash",PlayerPrefs.GetInt("cash")+ addCashAmount);
		tmcash = PlayerPrefs.GetInt ("cash");
		// Google Leaderboard
		if(Application.platform ==RuntimePlatform.Android)
		{
			// Reports the running cash total, not this level's reward, to the leaderboard on
			// Android.
			Social.ReportScore(tmcash, leaderboardID, (bool success) => {
				Debug.Log(success ? "Reported score successfully" : "Failed to report score");
			});
		}

		GameObject.Find("popuplevelcleared/lblScore").GetComponent<TextMesh>().text = "Score\n" + tmGOCash.text;
		GameObject.Find("popuplevelcleared/lblTotalscore").GetComponent<TextMesh>().text = "TotalScore\n"+ PlayerPrefs.GetInt("cash");
		// Elapsed time is the budget minus the remaining milliseconds, e.g. 60000 − 15000 = 45000
		// ms, shown as "00:45".
		TimeSpan tstime=TimeSpan.FromMilliseconds((ObjControls.targetTime - ObjControls.tsTimeLeft.TotalMilliseconds));
		GameObject.Find("popuplevelcleared/lblTime").GetComponent<TextMesh>().text = "Level finished time\n"+string.Format(strTIME, tstime.Minutes, tstime.Seconds);

		// Unlocks the next level's entry when it is marked "yes". The last level has no successor
		// to unlock.
		if(main.selectedLevel < CommonFunctions.totalLevels-1)
		{
			if(CommonFunctions.getGameDictionaryData("level"+(main.selectedLevel+1)+"locked") == "yes")
			{
				CommonFunctions.changeGameDictionary ("level"+(main.selectedLevel+1)+"locked","no");
			}
		}

		// Only the truck in use can unlock here, with thresholds from main.truckunlockstar indexed
		// by truck. The flag checked here is read from PlayerPrefs, while showUnlockTruck reads
		// the game dictionary.
		if(PlayerPrefs.GetString("monstertruck1locked") == "yes" && PlayerPrefs.GetInt("totalstars") >= main.truckunlockstar[0] && main.selectedCar == 0)
		{
			showUnlockTruck(1);
		}
		else if(PlayerPrefs.GetString("monstertruck2locked") == "yes" && PlayerPrefs.GetInt("totalstars") >= main.truckunlockstar[1] && main.selectedCar == 1)
		{
			showUnlockTruck(2);
		}
		else if(PlayerPrefs.GetString("monstertruck3locked") == "yes" && PlayerPrefs.GetInt("totalstars") >= main.truckunlockstar[2] && main.selectedCar == 2)
		{
			showUnlockTruck(3);
		}
		else if(PlayerPrefs.GetString("monstertruck4locked") == "yes" && PlayerPrefs.GetInt("totalstars") >= main.truckunlockstar[3] && main.selectedCar == 3)
		{
			showUnlockTruck(4);
		}
		else{
			StartCoroutine("gameWinSound");
			CommonFunctions.Show_PopUp(PopupLevelCleared);
			iTween.ScaleTo(ObjControls.Allbtn, iTween.Hash("x",0,"y",0,"time",0.25f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal",true));
			starAnim();
		}
		starAnim();
		iTween.ScaleTo(ObjControls.Allbtn, iTween.Hash("x",0,"y",0,"time",0.25f,"easetype",iTween.EaseType.easeOutBack,"ignoretimescale",true,"islocal",true));
		tmstar = PlayerPrefs.GetInt("totalstars");
	}

	/// <summary>
	/// Waits the given seconds before asking CommonFunctions for a full-screen ad. Both result
	/// sound coroutines end by starting it.
	/// </summary>
	private IEnumerator ShowGameFinishAds(float waitTime){
		yield return new WaitForSeconds (waitTime);
		CommonFunctions.ShowFullScreenAd ();
	}

	/// <summary>
	/// Unmutes its two sources after AllSoundOff. The effect plays at 1 s, the vocal at 1.5 s and
	/// the ad request comes 1.5 s later.
	/// </summary>
	private IEnumerator gameOverSound()
	{
		auGameOverWokal.mute = false;
		auGameOverSound.mute = false;
		yield return new WaitForSeconds(1);
		auGameOverSound.Play();
		yield return new WaitForSeconds(0.5f);
		auGameOverWokal.Play();
		StartCoroutine (ShowGameFinishAds (1.5f));
	}

	/// <summary>
	/// Same pattern as the failure sound, with 0.3 s steps, so the ad request comes about 2.1 s
	/// after the start.
	/// </summary>
	private IEnumerator gameWinSound()
	{
		auWinWokal.mute = false;
		auWinSound.mute = false;
		yield return new WaitForSeconds(0.3f);
		auWinSound.Play();
		yield return new WaitForSeconds(0.3f);
		auWinWokal.Play();
		StartCoroutine (ShowGameFinishAds (1.5f));
	}

	/// <summary>
	/// Reveals up to three stars in turn by scaling child "stary{cnt}" for each index. Because cnt
	/// is a field, a second call only handles stars not yet shown.
	/// </summary>
	public void starAnim()
	{
		if(cnt < cntStars)
		{
			gos[cnt] = PopupLevelCleared.transform.FindChild("stary"+cnt).gameObject;
			iTween.ScaleTo(gos[cnt], iTween.Hash("x",1.171231f,"y",1.171231f,"easetype",iTween.EaseType.easeOutBack,"time",0.1,"islocal",true,"ignoretimescale",true));
			cnt++;
		}
		if(cnt < cntStars)
		{
			gos[cnt] = PopupLevelCleared.transform.FindChild("stary"+cnt).gameObject;
			iTween.ScaleTo(gos[cnt], iTween.Hash("x",1.171231f,"y",1.171231f,"easetype",iTween.EaseType.easeOutBack,"time",0.1,"islocal",true,"ignoretimescale",true));
			cnt++;
		}
		if(cnt < cntStars)
		{
			gos[cnt] = PopupLevelCleared.transform.FindChild("stary"+cnt).gameObject;
			iTween.ScaleTo(gos[cnt], iTween.Hash("x",1.171231f,"y",1.171231f,"easetype",iTween.EaseType.easeOutBack,"time",0.1,"islocal",true,"ignoretimescale",true));
			cnt++;
		}
	}

	/// <summary>
	/// Clears the truck's dictionary lock and shows its stored name in the unlock popup. "Yes" on
	/// that popup then opens the level-cleared popup.
	/// </summary>
	public void showUnlockTruck(int trucknum)
	{
		if(CommonFunctions.getGameDictionaryData("monstertruck"+trucknum+"locked") == "yes")
		{
			CommonFunctions.changeGameDictionary ("monstertruck"+trucknum+"locked","no");
			tmUnlockTruckMsg.text = "congratulations!\nYou have\nunlocked a new\ntruck\n\n"+CommonFunctions.getGameDictionaryData("monstertruck"+trucknum+"name").ToString();
			CommonFunctions.Show_PopUp(PopupunlockTruck);
		}
		else{
			ShowGameCleared();
		}
	}

	/// <summary>
	/// Unmutes the same ten sources that AllSoundOff mutes. The button click and countdown beep are
	/// in neither list.
	/// </summary>
	public void AllSoundOn()
	{
		aubg.mute = false;
		auNOS.mute = false;
		auDestroysound.mute = false;
		auCollisionMetal.mute = false;
		auCollisionStone.mute = false;
		auCollisionWooden.mute = false;
		auWinWokal.mute = false;
		auGameOverWokal.mute = false;
		auWinSound.mute = false;
		auGameOverSound.mute = false;
	}

	public void AllSoundOff()
	{
		aubg.mute = true;
		auNOS.mute = true;
		auWinSound.mute = true;
		auGameOverSound.mute = true;
		auDestroysound.mute = true;
		auCollisionMetal.mute = true;
		auCollisionStone.mute = true;
		auCollisionWooden.mute = true;
		auWinWokal.mute = true;
		auGameOverWokal.mute = true;
	}
}
