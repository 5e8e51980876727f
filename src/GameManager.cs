/*
 * Runs one gameplay level. It reads the environment, mission type, timer and chosen car from
 * LevelInfo and RCCCarChange, then enables the matching scenery, fog and light, spawns the car and
 * places destruction boxes when the mission needs them. Each frame it recomputes mission progress
 * from the spawned SUVStatePattern's counters and counts the timer down. On success or timeout it
 * shows the end sprite, slows time, saves results to PlayerPrefs and loads a scene after a delay.
 * Pause, restart and menu buttons also set Time.timeScale, and the static Instance lets the
 * spawned car reach the drift slider and snowfall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GameManager : MonoBehaviour
{
	public delegate void PlayerSpawned(GameObject player);

	/// <summary>
	/// The numeric order matters because LevelInfo.levelType is cast straight to this enum, so 0 is
	/// Travel and 4 is Distruct.
	/// </summary>
	public enum MissionType
	{
		Travel,
		Drift,
		Air,
		Speed,
		Distruct
	}
	/// <summary>
	/// LevelInfo.envType indexes Enviornments, enviornmentParticles, spawnPoints and effectColor,
	/// so each of those arrays must follow this order.
	/// </summary>
	public enum EnviormentType
	{
		Snow,
		Green,
		Desert
	}
	
	public GameObject[] Players;

	public int playerID;

	public static event PlayerSpawned OnPlayerSpawned;

	[Header("enviornment")]
	public Transform[] spawnPoints;
	public GameObject[] enviornmentParticles;
	[HideInInspector]
	public Transform Snowfall;
	[HideInInspector]
	public Text DriftCountText;

	public Slider DrifSlider;

	public GameObject DestructionBox;

	private GameObject playerObj;
	private GameObject ThisEnviornment;

	private SUVStatePattern suvState;
	private Light MainLight;
	private GameObject BoxPoint;
	private List<GameObject> boxList;
	private AudioSource backGroundMusic;
	private float levelTime;
	[Header("UI Sprites")]

	public GameObject gameControl;
	public bool missionCondition;
	public bool failCondition;
	public Text timeText;

	public Sprite[] endSprites;
	public Image EndSptire;
	public Text MissionText;
	public Text MissionDetail;
	public string[] MissionString;
	public GameObject PausePanel;
	public GameObject Loading;

	public AudioClip[] musicClips;

	public Text missionText;

	public Color[] effectColor;

	bool updated;

	[HideInInspector]
	public ParticleSystem[] dropBlast;

	bool pause;
	private Slider loadingSlider;

	public MissionType Missions;
	public EnviormentType enviornment;
	public GameObject[] Enviornments;
	
	public static GameManager Instance { get {return _instance; } }
	private static GameManager _instance;

	private AsyncOperation async;
	private void Awake()
	{
		pause = false;
		MainLight = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
		backGroundMusic = GetComponentInChildren<AudioSource>();
		levelTime = LevelInfo.levelTime;
	}

	void Start()
	{
		backGroundMusic.clip = musicClips[Random.Range(0, musicClips.Length)];
		backGroundMusic.Play();
		updated = false;
		SetupEnviornment();
		missionCondition = false;
		failCondition = false;
		playerID = RCCCarChange.selectedCar;
		// Instance has to be set before SpawnPlayer, because Instantiate runs the car's Awake at
		// once and that Awake reads GameManager.Instance.DrifSlider.
		_instance = this;
		SpawnPlayer();
		DriftCountText = DrifSlider.GetComponentInChildren<Text>();
		// This runs after SpawnPlayer because it reads counters from suvState, which is only
		// assigned there.
		SetupMission();
		missionText.text = Missions.ToString();


		SetEffectsColor();

		// LevelInfo.currentlevel is one-based, so level 1 shows MissionString[0].
		MissionDetail.text = MissionString[LevelInfo.currentlevel - 1];
	}

	private void SetEffectsColor()
	{
		dropBlast = EffectsManager.Instance.effects[0].GetComponentsInChildren<ParticleSystem>();

		int envTypeIndex = LevelInfo.envType;
		foreach (var item in dropBlast)
		{
			item.startColor = effectColor[envTypeIndex];
		}
	}

	public void PauseGame()
	{
		// Each call flips the pause state, and a timeScale of 0.1 slows the game rather than
		// freezing it.
		pause = !pause;

		if (pause)
		{
			AdsLoader.instance.PauseMenuAds();
			backGroundMusic.volume = 0.08f;
			PausePanel.SetActive(true);
			Time.timeScale = 0.1f;
			// The pads flag alternates between 0 and 1 on every pause.
			if (PlayerPrefs.GetInt("pads") == 0)
			{
				PlayerPrefs.SetInt("pads", 1);
			}
			else if (PlayerPrefs.GetInt("pads") == 1)
			{
				PlayerPrefs.SetInt("pads", 0);
			}
		}
		else
		{
			backGroundMusic.volume = 0.4f;
			PausePanel.SetActive(false);
			Time.timeScale = 1;
		}
	}

	private void Update()
	{
		// Order matters here: progress is refreshed first so GameOver sees this frame's result,
		// and TimeControl can set failCondition before GameOver runs.
		CheckForMissionComplete();

		TimeControl();
		GameOver();
	}

	void SetupEnviornment()
	{
		int envTypeIndex = LevelInfo.envType;
		Enviornments[envTypeIndex].SetActive(true);
		ThisEnviornment = Enviornments[envTypeIndex];
		enviornmentParticles[envTypeIndex].SetActive(true);
		// The active environment must have a child named Boxes, whose children give the box
		// positions used by PoolBoxes.
		BoxPoint = ThisEnviornment.transform.Find("Boxes").gameObject;
		Snowfall = enviornmentParticles[envTypeIndex].transform;
		switch (envTypeIndex)
		{
			case (int)EnviormentType.Snow:
				SetupEnviornmentLighting("#DCECF7FF","#DFB97EFF",0.005f);
				break;
			case (int)EnviormentType.Green:
				SetupEnviornmentLighting("#99AEBDFF", "#DFB97EFF", 0.002f);
				break;
			case (int)EnviormentType.Desert:
				SetupEnviornmentLighting("#FFBB7DFF", "#FFCF9BFF", 0.003f);
				break;
		}
	}

	/// <summary>
	/// hex becomes the fog colour, newHex the main light colour, and fogValue the scene fog
	/// density.
	/// </summary>
	void SetupEnviornmentLighting(string hex , string newHex , float fogValue)
	{
		Color fogColor = new Color();
		ColorUtility.TryParseHtmlString(hex, out fogColor);
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogValue;
		Color mainLightColor = new Color();
		ColorUtility.TryParseHtmlString(newHex, out mainLightColor);
		MainLight.color = mainLightColor;
	}

	void SpawnPlayer()
	{
		int envTypeIndex = LevelInfo.envType;
		Transform spot = spawnPoints[envTypeIndex];
		playerObj = Instantiate(Players[playerID], spot.position, spot.rotation);
		suvState = playerObj.GetComponent<SUVStatePattern>();
		// The event is raised without a null check, so at least one handler must be subscribed
		// before the player spawns.
		OnPlayerSpawned(playerObj);
	}

	void SetupMission() 
	{
		Missions = (MissionType)LevelInfo.levelType;
		switch (Missions)
		{
			case MissionType.Travel:
				// At setup the counters still hold their starting values, so this only primes
				// missionCondition; CheckForMissionComplete recomputes it every frame.
				missionCondition = (suvState.distanceTraveled >= LevelInfo.distanceToTravel);
				break;
			case MissionType.Drift:
				missionCondition = (suvState.driftCount) >= LevelInfo.driftCount;
				break;
			case MissionType.Air:
				missionCondition = suvState.airTime >= LevelInfo.airTime;
				break;
			case MissionType.Speed:
				missionCondition = suvState.speedTime >= LevelInfo.speedTime;
				break;
			case MissionType.Distruct:
				missionCondition = (suvState.distructionCount )>= LevelInfo.distriction;
				PoolBoxes();
				break;
		}
	}

	void PoolBoxes() 
	{
		// One box is made per required destruction, and GetChild(i) is used for each index, so
		// Boxes needs at least that many children.
		int boxCount = LevelInfo.distriction;
		boxList = new List<GameObject>();
		for (int i = 0; i < boxCount; i++)
		{
			var box = Instantiate(DestructionBox, Vector3.zero, Quaternion.identity);
			box.transform.position = BoxPoint.transform.GetChild(i).position;
			boxList.Add(box);
		}
	}

	IEnumerator ToMenu()
	{
		// WaitForSeconds uses scaled time and GameOver sets timeScale to 0.2, so this half second
		// lasts about 2.5 real seconds before build scene 3 loads.
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(3);
	}

	private void GameOver()
	{
		if (missionCondition)
		{
			EndSptire.gameObject.SetActive(true);
			Time.timeScale = 0.2f;
			EndSptire.sprite = endSprites[0];

			// updated makes the save, reward and scene change happen once, even though GameOver is
			// called every frame while missionCondition stays true.
			if (!updated)
			{
				int currentLevel = 0;
				if (PlayerPrefs.HasKey("Level"))
				{
					currentLevel = PlayerPrefs.GetInt("Level");
				}
				else
				{
					currentLevel = 1;
				}

				// The next level unlocks only when the finished level is the highest unlocked one
				// or beyond, and only below level 20. With Level saved as 3, finishing level 3
				// stores 4, while finishing level 2 changes nothing.
				if (LevelInfo.currentlevel >= currentLevel)
				{
					if(LevelInfo.currentlevel < 20)
					{
						currentLevel++;
						PlayerPrefs.SetInt("Level", currentLevel);
					}
				}	
				gameControl.SetActive(false);
				IncreamentEarning(200);
				updated = true;
				// The time left, truncated to whole seconds, is saved for the next scene; a crash
				// saves 0.
				PlayerPrefs.SetInt("Time",(int) levelTime);
				PlayerPrefs.SetString("GameOver", "LevelComplete");
				StartCoroutine(ToMenu());			
			}
		}
		else if (failCondition)
		{
			gameControl.SetActive(false);
			EndSptire.gameObject.SetActive(true);
			EndSptire.sprite = endSprites[1];
			PlayerPrefs.SetInt("Time", 0);
			PlayerPrefs.SetString("GameOver", "Crash");

			StartCoroutine(ToMenu());
			Time.timeScale = 0.2f;
		}
	}

	public void IncreamentEarning(int inc)
	{
		// GetInt returns 0 for a missing key, so the first reward starts from zero.
		int currentEarning = PlayerPrefs.GetInt("Earning");
		currentEarning += inc;
		PlayerPrefs.SetInt("Earning", currentEarning);
	}

	public void TimeControl()
	{
		// TimeSpan.ToString gives hh:mm:ss plus a fraction, so 75.3 seconds reads
		// "00:01:15.3000000". For that value Substring(4,4) yields "1:15", and for 42 seconds
		// Substring(6,2) yields "42".
		System.TimeSpan t = System.TimeSpan.FromSeconds(levelTime);
		if (t>= System.TimeSpan.FromSeconds(60))
		{
			timeText.text = t.ToString().Substring(4,4);
		}
		else
		{
			timeText.text = t.ToString().Substring(6, 2) + " Sec";
		}

		if (levelTime <= 0)
		{
			failCondition = true;
		}

		levelTime -= Time.deltaTime;
	}

	public void CheckForMissionComplete()
	{
		// Each case writes a current/target label and casts float counters to int, so a distance
		// of 123.7 with a target of 500 shows "123/500".
		switch (Missions)
		{
			case MissionType.Travel:
				missionCondition = (suvState.distanceTraveled >= LevelInfo.distanceToTravel);
				MissionText.text = (int)suvState.distanceTraveled + "/" + LevelInfo.distanceToTravel;
				break;
			case MissionType.Drift:
				MissionText.text = suvState.driftCount + "/" + LevelInfo.driftCount;
				missionCondition = (suvState.driftCount) >= LevelInfo.driftCount;
				break;
			case MissionType.Air:
				MissionText.text = (int)suvState.airTime + "/" + LevelInfo.airTime;
				missionCondition = suvState.airTime >= LevelInfo.airTime;
				break;
			case MissionType.Speed:
				MissionText.text = (int)suvState.speedTime + "/" + LevelInfo.speedTime;
				missionCondition = suvState.speedTime >= LevelInfo.speedTime;
				break;
			case MissionType.Distruct:
				MissionText.text =suvState.distructionCount + "/" + LevelInfo.distriction;				
				missionCondition = (suvState.distructionCount) >= LevelInfo.distriction;
				break;
		}
	}

	public void Restart()
    {
		Loading.SetActive(true);
		LoadingManager.instance.LoadLevel("ATMP");

		AdsLoader.instance.Pause_RestartAds();


		// Pause and game over leave timeScale below 1, so it is reset before leaving the level.
		Time.timeScale = 1;
	}

	IEnumerator VtoLForClient(int scene)
	{
		Loading.SetActive(true);
		yield return new WaitForSeconds(2f);
		if (PlayerPrefs.GetInt("pads") == 0)
		{
			PlayerPrefs.SetInt("pads", 1);
		}
		else if (PlayerPrefs.GetInt("pads") == 1)
		{
			PlayerPrefs.SetInt("pads", 2);
		}
		else if (PlayerPrefs.GetInt("pads") == 2)
		{
			PlayerPrefs.SetInt("pads", 0);
		}
	}


	public void Menu()
    {
		Loading.SetActive(true);

		LoadingManager.instance.LoadLevel("Menu");

		AdsLoader.instance.Pause_HomeAds();

		
		Time.timeScale = 1;
	}

	public void IncreamentLevel()
	{
		// This uses the same missing-key default as GameOver, but this counter stops at 25.
		int currentLevel = 0;
		if (PlayerPrefs.HasKey("Level"))
		{
			currentLevel = PlayerPrefs.GetInt("Level");
		}
		else
		{
			currentLevel = 1;
		}
		if(currentLevel < 25)
		{
			currentLevel++;
		}	
		PlayerPrefs.SetInt("Level", currentLevel);
	}

	private void LoadScene(int level, GameObject loading)
	{
		loading.SetActive(true);
		loadingSlider = loading.GetComponentInChildren<Slider>();
		StartCoroutine(LoadAsyncGameplay(level));
	}

	/// <summary>
	/// Yields one frame at a time until the scene at build index lev has finished loading.
	/// </summary>
	IEnumerator LoadAsyncGameplay(int lev)
	{
		 async = SceneManager.LoadSceneAsync(lev);
		while (!async.isDone)
		{
			yield return null;
		}
	}
}
