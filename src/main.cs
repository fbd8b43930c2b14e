using UnityEngine;
using System.Collections;
using GooglePlayGames;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class main : MonoBehaviour 
{
	public ObserverCollider[] allColliders;
	public ObserverCollider[] PopupColliders;
	private Camera camGUI;
	public Transform trBtnTNext;
	public Transform trBtnTPrev;
	public Transform trBtnTBack;
	public Transform trBtnLBack;
	public Transform trBtnLNext;
	public Transform trBtnLPrev;
	public Transform trBtTGo;
	public Transform trcargobtn;
	public Transform trUnlockCar;
	public GameObject popupLoading;
	public GameObject popupExit;
	public GameObject popupunlocklevel;
	public GameObject popupNoAds;
	bool isLoading;
	bool isSuccess;
	bool blnSound;
	public AudioSource auButton;
	private int intUnlockValue;
	public GameObject[] goTrucksSel;
	public static string selectedEnv;
	public GameObject[] levels;
	public GameObject[] levelPages;
	public GameObject goLevels;
	public GameObject goMenuUI;
	public GameObject goVehicleUI;
	public GameObject goLevelUI;
	public int nextPage;
	public int currPage;
	public static int selectedCar = 0;
	public static int selectedLevel = 0;
	public static int carselected;
	public Transform trBtnSound;
	int gainStars;
	
	public Material matBluestar;
	public Material matYellowstar;
	public Material matBtnPress;
	public Material matsoundon;
	public Material matsoundoff;
	public Material matBtnNormal;
	int  posindex;
	public static int[] truckunlockstar = new int[4] { 40, 100, 160, 200 };
	
	public enum GameStatus{menu,carselection,levelselection}
	
	public TextMesh tmTotalScore;
	public TextMesh tmTotalStar;
	public TextMesh tmtruckunlockstars;
	public TextMesh tmTotalStartTruckSel;
	private float[] campos = new float[5] { 21.7f, 23.7f, 25.7f, 27.7f, 29.7f };
	
	public Transform[] trLevelPaging;
	int tmscore ;
	int tmstar ;
	
	bool isPopup;
	public static GameStatus gamestatus;
	bool isAnimate = false;
	
	void Awake() 
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Time.timeScale = 1;
		gameplay.isGamePaused = false;
		#region Save Player Data for first time if not exist
		if (!PlayerPrefs.HasKey("level0locked")) {
			CommonFunctions.savePlayerData();
		}
		#endregion
		
		#region Load Player Data
		CommonFunctions.getPlayerData ();
		#endregion
		
		tmscore = PlayerPrefs.GetInt("cash");
		tmTotalScore.text="Total Score\n"+tmscore.ToString();
		tmTotalScore.text = PlayerPrefs.GetInt("cash").ToString ();
		tmTotalStar.text = PlayerPrefs.GetInt("totalstars").ToString ();
		
		#region Set Sound
		if (PlayerPrefs.HasKey("GameSound") == false) {
			PlayerPrefs.SetInt ("GameSound", 1);
		}
		blnSound = PlayerPrefs.GetInt("GameSound") == 1;
		if (blnSound) {
			AudioListener.volume = 1;
			trBtnSound.FindChild ("img").GetComponent < Renderer > ().material = matsoundon;
		}
		else {
			AudioListener.volume = 0;
			trBtnSound.FindChild ("img").GetComponent < Renderer > ().material = matsoundoff;
		}
		#endregion
	
#if UNITY_ANDROID
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		CommonFunctions.initAds();
#endif
		isPopup = false;
	}
	
	// Use this for initialization
	void Start() 
	{
		Input.multiTouchEnabled = false;
		foreach(ObserverCollider observer in allColliders)
		{
			observer.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
			observer.TouchDown += new ObserverColliderTouchEventHandler(processButtonsDown);
		}
		foreach(ObserverCollider pop in PopupColliders)
		{
			pop.TouchUp += new ObserverColliderTouchEventHandler(PopupButtonsUp);
			pop.TouchDown += new ObserverColliderTouchEventHandler(PopupButtonsDown);
		}
		if (!PlayerPrefs.HasKey("currPage"))		
			PlayerPrefs.SetInt("currPage", 0);
		currPage = PlayerPrefs.GetInt("currPage");
		iTween.MoveTo(goLevels, iTween.Hash("x", -(currPage * 10), "time", .3f,"easetype", iTween.EaseType.linear,"ignoretimescale",true,"oncomplete","CheckAnimate","oncompletetarget", gameObject));
		
		SetLevels();
		setNextPrevBtns(currPage, GameStatus.levelselection);
		
		trLevelPaging[trLevelPaging.Length-1].localPosition = new Vector3(trLevelPaging[currPage].localPosition.x,-2.25f,-0.25f );
		
		if(controls.showLevelSelection)
		{
			gamestatus = GameStatus.levelselection;
			controls.showLevelSelection = false;
			goVehicleUI.SetActive(false);
			goMenuUI.SetActive(false);
			iTween.MoveTo(gameObject,iTween.Hash("x",40 ,"y",6.0f,"z",-1.99 ,"time", .5f,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncomplete","showLevel","oncompletetarget", gameObject ));
		}
		else
		{
			gamestatus = GameStatus.menu;
		}
		Social.localUser.Authenticate ((bool success) => {
			if (success) {
				Debug.Log ("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
						"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log (userInfo);
			}
			else
				Debug.Log ("Authentication failed");
		});
		CommonFunctions.ShowBannerAd ();
	}
	
	void Update()
	{
		if (isPopup) {
			return;
		}
		if (Input.GetKey (KeyCode.Escape) && gamestatus == GameStatus.menu) {
			isPopup = true;
			CommonFunctions.EnableColliders(false, allColliders);
			CommonFunctions.Show_PopUp (popupExit);		
			return;
		}
		
	}
	#region All Button Events
	public void processButtonsDown(ObserverTouch source) 
	{
		GameObject obj = source.TouchCollider.gameObject;
		obj.GetComponent<Renderer> ().material = matBtnPress;
		CommonFunctions.PlaySound (auButton);
	}
	public void processButtonsUp(ObserverTouch source) 
	{
		string btnName = source.TouchCollider.name;
		GameObject obj = source.TouchCollider.gameObject;
		obj.GetComponent<Renderer> ().material = matBtnNormal;
		
		#region First Menu Button Events
		if (btnName == "btnPlay") {
			gamestatus = GameStatus.carselection;
			goMenuUI.SetActive(false);
			posindex = 0;
			SetLockedTrucks(posindex);
			setNextPrevBtns(posindex, GameStatus.carselection);
			tmTotalStartTruckSel.text = PlayerPrefs.GetInt("totalstars").ToString ();
			iTween.MoveTo(gameObject,iTween.Hash("x",10.7 ,"y",8,"z",0.78 ,"time", .5f,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true));
			iTween.RotateTo(gameObject,iTween.Hash("y" ,40, "time", .5f,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncomplete","gopos1","oncompletetarget", gameObject));	
		}
		else if(btnName == "btnMoreGames"){
			if (Advertisement.IsReady()) {
				CommonFunctions.showUnityAd();
			} else {
				isPopup = true;
				CommonFunctions.EnableColliders(false, allColliders);
				CommonFunctions.Show_PopUp(popupNoAds);		
			}
			
		}
		else if (btnName == "btnLeaderBoard") {
			PlayGamesPlatform.Instance.ShowLeaderboardUI(CommonFunctions.HighScoresId);		
		}
		else if (btnName == "btnRate") {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.app");		
		}
		if (btnName == "btnSound") {
			
			if (blnSound) {
				trBtnSound.FindChild ("img").GetComponent < Renderer > ().material = matsoundoff;
				blnSound = false;
				AudioListener.volume = 0;
				PlayerPrefs.SetInt ("GameSound", 0);
			} else {
				AudioListener.volume = 1;
				blnSound = true;
				trBtnSound.FindChild ("img").GetComponent < Renderer > ().material = matsoundon;
				PlayerPrefs.SetInt ("GameSound", 1);
			}
		}
		#endregion
		
		#region Level Button Events
		else if (btnName == "btnbacktomenu") {
			gamestatus = GameStatus.menu;
			trUnlockCar.position = new Vector3 (0, -5, 15);
			iTween.MoveTo(gameObject,iTween.Hash("x",8,"y",2.9,"z",-3.0 ,"time",.5f,"ignoretimescale",true, "easetype",iTween.EaseType.linear));
			iTween.RotateTo(gameObject,iTween.Hash("y" ,0, "time", 1.0,"easetype",iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncompleteparams",goMenuUI,"oncomplete","showMenu","oncompletetarget", gameObject));
			goVehicleUI.SetActive(false);
		}
		else if (btnName == "btnnextvehicle") {
			showNextVehicle();
		}
		else if (btnName == "btnprevvehicle") {
			showPrevVehicle();
		}
		else if (btnName == "btngotolevels") {
			gamestatus = GameStatus.levelselection;
			SetLevels();
			selectedCar = posindex;
			iTween.MoveTo(gameObject,iTween.Hash("x",40 ,"y",6.0f,"z",-1.99 ,"time", .5f,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncompleteparams",goVehicleUI,"oncomplete","gopos1","oncompletetarget", gameObject ));	
		}
		
		#endregion
		#region Level Selection UI Button Events
		else if (source.TouchCollider.tag == "level") {
			
			if (isAnimate) {
				return;
			}
			selectedLevel = int.Parse (btnName);
			if (CommonFunctions.getGameDictionaryData ("level" + selectedLevel + "locked") == "yes") {
				CommonFunctions.Show_PopUp(popupunlocklevel);
				CommonFunctions.EnableColliders(false, allColliders);
				
				return;
			}
			goLevelUI.SetActive(false);
			isLoading = true;
			PlayerPrefs.SetInt("selectedcar", selectedCar);
			showPopup (popupLoading,"showGamePlay");
		}
		else if (btnName == "btnbacktoTrucks") {
			if (isAnimate) {
				return;
			}
			
			gamestatus = GameStatus.carselection;
			goLevelUI.SetActive(false);
			iTween.RotateTo(gameObject,iTween.Hash("y" ,20, "time", .5f,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncompleteparams",goVehicleUI,"oncomplete","gopos1","oncompletetarget", gameObject));
			iTween.MoveTo(gameObject,iTween.Hash("x",21.7f,"y",2.9,"z",0.78 ,"time", .5f, "ignoretimescale",true,"easetype", iTween.EaseType.linear,"oncompleteparams",goVehicleUI,"oncomplete","showTrucks","oncompletetarget", gameObject));
		}
		else if (btnName == "btnnextLevel") {
			if (nextPage < CommonFunctions.totalLevelPages - 1) {
				if (isAnimate) {
					return;
				}
				
				if (currPage < CommonFunctions.totalLevelPages - 1) {
					isAnimate = true;
					nextPage = currPage;
					nextPage++;
					showNextPage(nextPage);
				}
			}
			
		}
		else if (btnName == "btnprevLevel") {
			if (isAnimate) {
				return;
			}
			
			if (currPage > 0) {
				isAnimate = true;
				nextPage = currPage;
				nextPage--;
				showNextPage(nextPage);
			}
		}
		#endregion
	}
	#endregion
	
	#region All Private Methods
	void showGamePlay()
	{
		Application.LoadLevel ("gameplay");
	}
	void showPopup(GameObject Show, string argument)
	{
		iTween.ScaleTo (Show,iTween.Hash("x",1,"y",1, "time", 0.15,"easetype",iTween.EaseType.linear,"ignoretimescale",true,"islocal",true,"oncomplete",argument,"oncompletetarget", gameObject ));
	}
	void showNextVehicle()
	{
		if (posindex < campos.Length - 1) {
			posindex++;
			iTween.MoveTo(gameObject,iTween.Hash("x",campos[posindex],"time", .7f  ,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true ));
			
			
			SetLockedTrucks(posindex);
		}
		
	}
	void showPrevVehicle()
	{
		if (posindex > 0) {
			posindex--;
			iTween.MoveTo(gameObject,iTween.Hash("x",campos[posindex],"time", .7f  ,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true ));
			
			
			
			SetLockedTrucks(posindex);
		}
	}
	
	#endregion
	
	
	
	void showNextPage(int pageNo)
	{
		Debug.Log (pageNo);
		iTween.MoveTo(goLevels,iTween.Hash("x",-(pageNo * 10),"time", .3f ,"easetype", iTween.EaseType.linear,"ignoretimescale",true,"oncomplete","CheckAnimate","oncompletetarget", gameObject ));
		PlayerPrefs.SetInt("currPage", pageNo);
		currPage = PlayerPrefs.GetInt("currPage");
		setNextPrevBtns(currPage, GameStatus.levelselection);
		trLevelPaging[trLevelPaging.Length-1].localPosition = new Vector3(trLevelPaging[currPage].localPosition.x,-2.25f,-0.25f );
	}
	
	#region Transition Methods
	void gopos1() {
		switch(gamestatus)
		{
		case GameStatus.menu:
			goVehicleUI.SetActive(false);
			goVehicleUI.SetActive(false);
			iTween.MoveTo(gameObject,iTween.Hash("x",8,"y",2.9,"z",-3.0 ,"time",.5f, "easetype",iTween.EaseType.linear,"oncomplete","showMenu","oncompletetarget", gameObject ));
			break;
		case GameStatus.carselection:
			goMenuUI.SetActive(false);
			goLevelUI.SetActive(false);
			iTween.MoveTo(gameObject,iTween.Hash("x",21.7f,"y",2.9,"z",0.78 ,"time", .5,"ignoretimescale",true,"easetype", iTween.EaseType.linear ));
			iTween.RotateTo(gameObject,iTween.Hash("y" ,20, "time", .8,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncompleteparams",goVehicleUI,"oncomplete","showTrucks","oncompletetarget", gameObject ));
			
			break;
		case GameStatus.levelselection:
			goVehicleUI.SetActive(false);
			goMenuUI.SetActive(false);
			iTween.RotateTo(gameObject,iTween.Hash("y" ,0, "time", .5,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true,"oncompleteparams",goVehicleUI,"oncomplete","showLevel","oncompletetarget", gameObject ));
			break;
		}
	}
	public void showTrucks() {
		if (!goVehicleUI.activeSelf) {
			goVehicleUI.SetActive (true);
		}
	}
	public void showMenu() {
		if (!goMenuUI.activeSelf) {
			goMenuUI.SetActive (true);
		}
	}
	public void showLevel() {
		if (!goLevelUI.activeSelf) {
			goLevelUI.SetActive (true);
		}
	}
	void showbutton(GameObject buttonGO)
	{
		iTween.RotateTo(buttonGO,iTween.Hash("z",180 ,"time", .1,"easetype", iTween.EaseType.linear,"islocal",true,"ignoretimescale",true));	
	}
	public void SetLockedTrucks(int carNum)
	{
		
		if (CommonFunctions.getGameDictionaryData ("monstertruck" + carNum.ToString () + "locked") == "yes")
		{
			trBtTGo.gameObject.SetActive(false);
			trUnlockCar.gameObject.SetActive(true);
			
			StartCoroutine("ShowUnlockUI", carNum);
			
			tmtruckunlockstars.gameObject.SetActive(true);
		} else if (CommonFunctions.getGameDictionaryData ("monstertruck" + carNum.ToString () + "locked") == "no") {
			trBtTGo.gameObject.SetActive(true);
			trUnlockCar.gameObject.SetActive(false);
			trUnlockCar.position = new Vector3(0,-5,15);
			tmtruckunlockstars.gameObject.SetActive(false);
		}
		setNextPrevBtns(carNum, GameStatus.carselection);
		
		
	}

	IEnumerator ShowUnlockUI(int num)
	{
		iTween.MoveTo(trUnlockCar.gameObject, iTween.Hash("y", -5, "easetype", iTween.EaseType.linear, "time", .5f,"ignoretimescale",true));
		yield return new WaitForSeconds(.5f);
		tmtruckunlockstars.text = truckunlockstar[num-1].ToString ();
		iTween.MoveTo(trUnlockCar.gameObject, iTween.Hash("y", -0.75, "easetype", iTween.EaseType.linear, "time", .5f,"ignoretimescale",true));

	}
	#endregion
	#region Popup Methods
	public void PopupButtonsDown(ObserverTouch source) 
	{
		GameObject obj = source.TouchCollider.gameObject;
		obj.GetComponent<Renderer> ().material = matBtnPress;
		CommonFunctions.PlaySound (auButton);
	}
	public void PopupButtonsUp(ObserverTouch source) 
	{
		string btnName = source.TouchCollider.name;
		GameObject obj = source.TouchCollider.gameObject;
		obj.GetComponent<Renderer> ().material = matBtnNormal;
		
		if (btnName == "btnexityes") {
			CommonFunctions.EnableColliders(true, allColliders);
			CommonFunctions.Hide_PopUp (popupExit);
			Application.Quit ();
		} else if (btnName == "btnexitno") {
			CommonFunctions.EnableColliders(true, allColliders);
			CommonFunctions.Hide_PopUp (popupExit);
			isPopup = false;
		} else if (btnName == "btnnoadsback") {
			CommonFunctions.EnableColliders(true, allColliders);
			CommonFunctions.Hide_PopUp (popupNoAds);
			isPopup = false;
		} else if (btnName == "btnvideoyes") {
			
			if (Advertisement.IsReady ()) {
				CommonFunctions.Hide_PopUp (popupunlocklevel);
				ShowOptions options = new ShowOptions();
				options.resultCallback = HandleShowResult;
				Advertisement.Show (null, options);
			} else {
				CommonFunctions.Hide_PopUp (popupunlocklevel);
				CommonFunctions.Show_PopUp(popupNoAds);				
			}
		} else if (btnName == "btnvideono") {
			CommonFunctions.EnableColliders(true, allColliders);
			CommonFunctions.Hide_PopUp (popupunlocklevel);
		}
	}
	#endregion
	
	void setOrangeColor(GameObject go)
	{
		go.GetComponent<Renderer>().material.SetColor("_Color", new Color(1.0f,0.7f,0.2f));
		
		
	}
	void setWhiteColor(GameObject go)
	{
		go.GetComponent<Renderer>().material.SetColor("_Color", new Color(1.0f,1.0f,1.0f));
		
		
	}
	void doAnim(GameObject obj)
	{
		obj.SetActive(false);
	}
	#region Next Prev Logic
	
	void setNextPrevBtns(int pgNo, GameStatus gamestatus)
	{
		Transform trNext = null;
		Transform trPrev = null;
		int total = 0;
		if (gamestatus == GameStatus.levelselection) {
			trNext = trBtnLNext;
			trPrev = trBtnLPrev;
			total = CommonFunctions.totalLevelPages-1;
		} else if (gamestatus == GameStatus.carselection) {
			trNext = trBtnTNext;
			trPrev = trBtnTPrev;
			total = CommonFunctions.totalMonsterTrucks - 1 ;
		}
		
		
		if (pgNo == 0) {
			trPrev.gameObject.SetActive(false);
			trNext.gameObject.SetActive(true);
			
		} else if ( pgNo == total) {
			trPrev.gameObject.SetActive(true);
			trNext.gameObject.SetActive(false);
		} else {
			trPrev.gameObject.SetActive(true);
			trNext.gameObject.SetActive(true);
		}
	}
	#endregion	
	#region Levels Logic
	public void SetLevels()
	{
		for (int levelNumber = 0; levelNumber < CommonFunctions.totalLevels; levelNumber++) {
			gainStars = int.Parse (CommonFunctions.getGameDictionaryData ("level" + levelNumber.ToString () + "star"));
			if (CommonFunctions.getGameDictionaryData ("level" + levelNumber.ToString () + "locked") == "yes") {
				levels[levelNumber].transform.FindChild ("lock").gameObject.SetActive (true);
				levels[levelNumber].transform.FindChild ("unlock").gameObject.SetActive (false);
			} else {
				levels[levelNumber].transform.FindChild ("lock").gameObject.SetActive (false);
				levels[levelNumber].transform.FindChild ("unlock").gameObject.SetActive (true);
				for (int j = 0; j < 3; j++) {
					if (j < gainStars) {
						levels[levelNumber].transform.FindChild ("star" + j).GetComponent < Renderer > ().material = matYellowstar;
					} else {
						levels[levelNumber].transform.FindChild ("star" + j).GetComponent < Renderer > ().material = matBluestar;
					}
				}
			}
		}
	}
	IEnumerator CheckAnimate()
	{
		yield return new WaitForSeconds (0.2f);
		if (isAnimate) {
			isAnimate = false;
		}
	}
	#endregion
	void HandleShowResult(ShowResult result)
	{
		Debug.Log ("Done : " + result);
		if (result == ShowResult.Finished) {
			CommonFunctions.changeGameDictionary ("level" + selectedLevel + "locked", "no");
			SetLevels ();
		}
		CommonFunctions.EnableColliders(true, allColliders);
		
	}
	
}
