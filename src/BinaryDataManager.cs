/*
 * Keeps the player's progress in memory and stores it as one BinaryFormatter file per part under
 * persistentDataPath. Either the Instance getter or the scene's Awake runs Init, which keeps the
 * first manager across scenes and fills every part through LoadBinaryData. Any file that is absent
 * or unreadable falls back to fresh defaults. SaveBinaryData writes all parts back on quit and
 * when focus is lost. SaveDataToJson and ReadDataFromServer turn the same objects into nested JSON
 * and back, and quest progress travels as the GameStatistics value each EMainQuest maps to.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Holds the player's progress and keeps it in binary files under persistentDataPath: loaded when
/// the manager first comes up, saved on quit and when the app loses focus. Also serves the manual
/// game data assets and the JSON form of the progress used by the cloud save.
/// </summary>
public class BinaryDataManager : MonoBehaviour
{
	/// <summary>
	/// Set by Init to the first manager; any later manager compares itself against it and removes
	/// itself.
	/// </summary>
	private static BinaryDataManager instance;

	/// <summary>
	/// An inspector reference, if set, is returned as it is; otherwise LoadOnce fills the field
	/// from Resources on the first read.
	/// </summary>
	[SerializeField]
	private ManualPowerUpData manualPowerUpData;
	[SerializeField]
	private ManualDailyQuest manualDailyQuest;
	[SerializeField]
	private ManualMainQuest manualMainQuest;

	/// <summary>
	/// Progress parts, each filled by LoadBinaryData from its own .dat file or a fresh default, and
	/// written back to the same file by SaveBinaryData.
	/// </summary>
	private PlayerInGameAsset playerInGameAsset;
	private GameStatistics gameStatistics;
	private BoughtPowerUpData boughtPowerUpData;
	private MainQuestData mainQuestData;
	private SelectedPlayCharacter selectedPlayCharacter;
	/// <summary>
	/// Six heroes when made fresh; Character0Data to Character5Data read it by fixed index, as
	/// Pet0Data to Pet5Data do for petData.
	/// </summary>
	private CharacterData[] characterData;
	private PetData[] petData;

	/// <summary>
	/// Scripts read this from their own Awake, in any order, so the first read makes the manager
	/// and loads the save if the launch scene's one has not woken yet.
	/// </summary>
	public static BinaryDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake on the new active object, and Awake already calls Init.
				// This second Init then stops at the instance == this check, so the save is loaded
				// only once.
				new GameObject("Binary Data Manager").AddComponent<BinaryDataManager>().Init();
			}
			return instance;
		}
	}

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// The first manager stays for the whole session; a later one removes itself.
	/// </summary>
	void Init()
	{
		if (instance == this)
		{
			return;
		}
		if (instance != null)
		{
			// Only this component is destroyed, not its GameObject.
			Destroy(this);
			return;
		}
		instance = this;
		// The manager and the loaded progress survive scene loads, so the menu and gameplay scenes
		// work on the same objects.
		DontDestroyOnLoad(gameObject);
		LoadBinaryData();
	}

	void OnApplicationQuit()
	{
		SaveBinaryData();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		// Saves only when focus is lost, for example when the app goes to the background;
		// regaining focus does nothing.
		if (focusStatus == false)
		{
			SaveBinaryData();
		}
	}

	public PlayerInGameAsset PlayerInGameAsset
	{
		get { return playerInGameAsset; }
	}

	public GameStatistics GameStatistics
	{
		get { return gameStatistics; }
	}

	public BoughtPowerUpData BoughtPowerUpData
	{
		get { return boughtPowerUpData; }
	}

	public MainQuestData MainQuestData
	{
		get { return mainQuestData; }
	}

	public SelectedPlayCharacter SelectedPlayCharacter
	{
		get { return selectedPlayCharacter; }
	}

	public CharacterData Character0Data { get { return characterData[0]; } }
	public CharacterData Character1Data { get { return characterData[1]; } }
	public CharacterData Character2Data { get { return characterData[2]; } }
	public CharacterData Character3Data { get { return characterData[3]; } }
	public CharacterData Character4Data { get { return characterData[4]; } }
	public CharacterData Character5Data { get { return characterData[5]; } }

	public PetData Pet0Data { get { return petData[0]; } }
	public PetData Pet1Data { get { return petData[1]; } }
	public PetData Pet2Data { get { return petData[2]; } }
	public PetData Pet3Data { get { return petData[3]; } }
	public PetData Pet4Data { get { return petData[4]; } }
	public PetData Pet5Data { get { return petData[5]; } }

	/// <summary>The resource at path, loaded the first time it is asked for.</summary>
	static T LoadOnce<T>(ref T loaded, string path) where T : Object
	{
		// A null field means neither the inspector nor an earlier call supplied the asset. After a
		// failed load it stays null, so the next read tries Resources again and logs again.
		if (loaded == null)
		{
			loaded = Resources.Load<T>(path);
			if (loaded == null)
			{
				Debug.LogError("Load resource failed!");
			}
		}
		return loaded;
	}

	public ManualPowerUpData ManualPowerUpData
	{
		get { return LoadOnce(ref manualPowerUpData, "Manual Game Data/Manual Power Up Data"); }
	}

	public ManualDailyQuest ManualDailyQuest
	{
		get { return LoadOnce(ref manualDailyQuest, "Manual Game Data/Manual Daily Quest"); }
	}

	public ManualMainQuest ManualMainQuest
	{
		get { return LoadOnce(ref manualMainQuest, "Manual Game Data/Manual Main Quest"); }
	}

	/// <summary>
	/// Each part missing from the save starts fresh: 10 stamina, one status per main quest,
	/// heroes from their CharacterInitialization assets, locked pets at level 1.
	/// </summary>
	void LoadBinaryData()
	{
		playerInGameAsset = (PlayerInGameAsset)LoadBinaryFile("/playerInGameAsset.dat");
		if (playerInGameAsset == null)
		{
			playerInGameAsset = new PlayerInGameAsset(0, 10, false);
		}

		gameStatistics = (GameStatistics)LoadBinaryFile("/gameStatistics.dat");
		if (gameStatistics == null)
		{
			gameStatistics = new GameStatistics();
		}

		boughtPowerUpData = (BoughtPowerUpData)LoadBinaryFile("/boughtPowerUpData.dat");
		if (boughtPowerUpData == null)
		{
			boughtPowerUpData = new BoughtPowerUpData();
		}

		mainQuestData = (MainQuestData)LoadBinaryFile("/mainQuestData.dat");
		if (mainQuestData == null)
		{
			mainQuestData = new MainQuestData();
			mainQuestData.listMainQuestStatus = new List<SMainQuestStatus>();
			// Makes one status per EMainQuest value with eMainQuest set to i, so the list index
			// equals the enum value; for example, slot 3 is TOTALKILL. ReadDataFromServer relies
			// on this when it writes statuses by enum value.
			for (int i = 0; i < System.Enum.GetValues(typeof(EMainQuest)).Length; i++)
			{
				SMainQuestStatus status = new SMainQuestStatus();
				status.eMainQuest = (EMainQuest)i;
				mainQuestData.listMainQuestStatus.Add(status);
			}
		}

		selectedPlayCharacter = (SelectedPlayCharacter)LoadBinaryFile("/selectedPlayCharacter.dat");
		if (selectedPlayCharacter == null)
		{
			selectedPlayCharacter = new SelectedPlayCharacter();
		}

		characterData = (CharacterData[])LoadBinaryFile("/characterData.dat");
		if (characterData == null)
		{
			characterData = new CharacterData[6];
			for (int i = 0; i < characterData.Length; i++)
			{
				CharacterInitialization characterInit = Resources.Load<CharacterInitialization>(string.Format("Character Initialization Data/Character {0}", i));
				// A missing asset leaves that hero locked with zero health and bonuses instead of
				// stopping the load.
				if (characterInit == null)
				{
					Debug.LogError("Load resource failed!");
					characterData[i] = new CharacterData(false, 0, 0, 0);
				}
				else
				{
					characterData[i] = new CharacterData(characterInit.IsFreeCharacter, characterInit.Health, characterInit.GoldBonus, characterInit.ScoreBonus);
				}
			}
		}

		petData = (PetData[])LoadBinaryFile("/petData.dat");
		if (petData == null)
		{
			petData = new PetData[6];
			for (int i = 0; i < petData.Length; i++)
			{
				petData[i] = new PetData();
			}
		}
	}

	void SaveBinaryData()
	{
		// Each part goes to the same file name LoadBinaryData reads, so the two lists must stay in
		// step.
		SaveBinaryFile("/playerInGameAsset.dat", playerInGameAsset);
		SaveBinaryFile("/gameStatistics.dat", gameStatistics);
		SaveBinaryFile("/boughtPowerUpData.dat", boughtPowerUpData);
		SaveBinaryFile("/mainQuestData.dat", mainQuestData);
		SaveBinaryFile("/selectedPlayCharacter.dat", selectedPlayCharacter);
		SaveBinaryFile("/characterData.dat", characterData);
		SaveBinaryFile("/petData.dat", petData);
	}

	object LoadBinaryFile(string fileName)
	{
		// An absent file returns null, which LoadBinaryData takes as a call for defaults.
		if (!File.Exists(Application.persistentDataPath + fileName))
		{
			return null;
		}
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath + fileName, FileMode.Open);
		object data;
		try
		{
			data = formatter.Deserialize(file);
		}
		catch
		{
			// A corrupt file reads as a missing one.
			data = null;
		}
		// The stream is closed whether deserializing succeeded or failed.
		file.Close();
		return data;
	}

	void SaveBinaryFile(string fileName, object data)
	{
		BinaryFormatter formatter = new BinaryFormatter();
		// File.Create replaces any earlier file, so each save holds only the current object.
		FileStream file = File.Create(Application.persistentDataPath + fileName);
		formatter.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// Progress as JSON for the cloud save: currencies and materials, then pets, heroes and main
	/// quests as JSON strings of their own. A quest's progress is the statistic it measures.
	/// </summary>
	public string SaveDataToJson()
	{
		SaveData saveData = new SaveData();
		saveData.gold = playerInGameAsset.Gold;
		saveData.stamina = playerInGameAsset.Stamina;
		saveData.headstoneMaterial = playerInGameAsset.HeadstoneMaterial;
		saveData.dogBoneMaterial = playerInGameAsset.DogBoneMaterial;
		saveData.hotdogMaterial = playerInGameAsset.HotdogMaterial;
		saveData.fireTailMaterial = playerInGameAsset.FireTailMaterial;
		saveData.iceStoneMaterial = playerInGameAsset.IceStoneMaterial;

		// The pet, hero and quest loops run to the lengths of SaveData's own arrays and read the
		// manager's entries at the same index i.
		for (int i = 0; i < saveData.arrJsonPetData.Length; i++)
		{
			JsonPetData jsonPetData = new JsonPetData();
			jsonPetData.level = petData[i].Level;
			jsonPetData.unlocked = petData[i].Available;
			// Each pet, hero and quest is stored as a JSON string inside the outer JSON, so
			// ReadDataFromServer has to parse twice.
			saveData.arrJsonPetData[i] = JsonUtility.ToJson(jsonPetData);
		}

		for (int i = 0; i < saveData.arrJsonHeroData.Length; i++)
		{
			JsonHeroData jsonHeroData = new JsonHeroData();
			jsonHeroData.unlocked = characterData[i].Available;
			jsonHeroData.levelSkill = characterData[i].LevelSkill;
			saveData.arrJsonHeroData[i] = JsonUtility.ToJson(jsonHeroData);
		}

		for (int i = 0; i < saveData.arrJsonQuestData.Length; i++)
		{
			SMainQuestStatus status = mainQuestData.listMainQuestStatus[i];
			JsonMainQuestData jsonMainQuestData = new JsonMainQuestData();
			jsonMainQuestData.eMainQuest = status.eMainQuest;
			jsonMainQuestData.currentTargetIndex = status.CurrentTargetIndex;
			// SetMainQuestProgress writes this value back on restore, so GetData and that switch
			// must map each quest to the same statistic.
			jsonMainQuestData.currentProgresss = gameStatistics.GetData(status.eMainQuest);
			saveData.arrJsonQuestData[i] = JsonUtility.ToJson(jsonMainQuestData);
		}

		return JsonUtility.ToJson(saveData);
	}

	/// <summary>
	/// Replaces the progress with the JSON made by SaveDataToJson. The cloud snapshot holds it
	/// wrapped in SentJsonData (GameDataRestore.CreateDataToSend), so the wrapper is taken off
	/// first when present.
	/// </summary>
	public void ReadDataFromServer(string json)
	{
		SentJsonData sentJsonData = JsonUtility.FromJson<SentJsonData>(json);
		// JSON without a non-empty data field is taken to be the SaveData itself and is parsed as
		// it is.
		if (sentJsonData != null && !string.IsNullOrEmpty(sentJsonData.data))
		{
			json = sentJsonData.data;
		}
		SaveData saveData = JsonUtility.FromJson<SaveData>(json);

		// The existing objects are changed in place, and nothing is written to disk here; the
		// restored values reach the .dat files at the next quit or focus loss.
		playerInGameAsset.Gold = saveData.gold;
		playerInGameAsset.Stamina = saveData.stamina;
		playerInGameAsset.HeadstoneMaterial = saveData.headstoneMaterial;
		playerInGameAsset.DogBoneMaterial = saveData.dogBoneMaterial;
		playerInGameAsset.HotdogMaterial = saveData.hotdogMaterial;
		playerInGameAsset.FireTailMaterial = saveData.fireTailMaterial;
		playerInGameAsset.IceStoneMaterial = saveData.iceStoneMaterial;

		for (int i = 0; i < saveData.arrJsonPetData.Length; i++)
		{
			JsonPetData jsonPetData = JsonUtility.FromJson<JsonPetData>(saveData.arrJsonPetData[i]);
			petData[i].Level = jsonPetData.level;
			petData[i].Available = jsonPetData.unlocked;
		}

		for (int i = 0; i < saveData.arrJsonHeroData.Length; i++)
		{
			JsonHeroData jsonHeroData = JsonUtility.FromJson<JsonHeroData>(saveData.arrJsonHeroData[i]);
			characterData[i].Available = jsonHeroData.unlocked;
			// LevelSkill has no setter, so the levels are copied one by one into the hero's
			// existing array.
			for (int j = 0; j < jsonHeroData.levelSkill.Length; j++)
			{
				characterData[i].LevelSkill[j] = jsonHeroData.levelSkill[j];
			}
		}

		for (int i = 0; i < saveData.arrJsonQuestData.Length; i++)
		{
			JsonMainQuestData jsonMainQuestData = JsonUtility.FromJson<JsonMainQuestData>(saveData.arrJsonQuestData[i]);
			SMainQuestStatus status = new SMainQuestStatus();
			status.eMainQuest = jsonMainQuestData.eMainQuest;
			status.CurrentTargetIndex = jsonMainQuestData.currentTargetIndex;
			// The status goes to the slot of its enum value, not to slot i, which relies on the
			// list order LoadBinaryData builds.
			mainQuestData.listMainQuestStatus[(int)jsonMainQuestData.eMainQuest] = status;
			SetMainQuestProgress(jsonMainQuestData.eMainQuest, jsonMainQuestData.currentProgresss);
		}
	}

	/// <summary>
	/// Writes back the statistic that GameStatistics.GetData reads for a main quest.
	/// </summary>
	void SetMainQuestProgress(EMainQuest eMainQuest, int progress)
	{
		// Every EMainQuest value has a case here, and each case sets the one GameStatistics field
		// that quest counts.
		switch (eMainQuest)
		{
			case EMainQuest.DISTANCEAGAME:
				gameStatistics.DistanceRunAGame = progress;
				break;
			case EMainQuest.TOTALDISTANCE:
				gameStatistics.TotalDistanceRun = progress;
				break;
			case EMainQuest.KILLAGAME:
				gameStatistics.EnemyKilledAGame = progress;
				break;
			case EMainQuest.TOTALKILL:
				gameStatistics.TotalEnemyKilled = progress;
				break;
			case EMainQuest.UNLOCKCHARACTER:
				gameStatistics.CharacterUnlocked = progress;
				break;
			case EMainQuest.UNLOCKPET:
				gameStatistics.PetUnlocked = progress;
				break;
			case EMainQuest.UPGRADEPETMAX:
				gameStatistics.PetMaxUpgraded = progress;
				break;
			case EMainQuest.KILLBOSS:
				gameStatistics.BossKilled = progress;
				break;
		}
	}
}
