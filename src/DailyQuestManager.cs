/*
 * Keeps the player's daily quest list, current quest and progress, stored in a binary file under
 * the persistent data path. Start loads the quest definitions, restores or creates the saved list,
 * then asks a time server for the time and rebuilds the list once the daily reset has passed.
 * ReportData counts only reports for the current quest, and NextToDailyQuest advances to the next
 * one. The data is saved on quit and on focus loss.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using SimpleJSON;

public class DailyQuestManager : MonoBehaviour
{
	public static DailyQuestManager Instance;
	private ManualDailyQuest manualDailyQuest;
	[SerializeField]
	private EDailyQuest currentDailyQuest;
	[SerializeField]
	private int currentProgress;
	[SerializeField]
	private DailyQuestData dailyQuestData;
	[SerializeField]
	private string urlTimeServer = "http://api.timeservice.example/v1/time";

    public DateTime currentTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

	/// <summary>
	/// Only the first instance survives and persists across scene loads; later copies destroy
	/// themselves.
	/// </summary>
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			Instance = this;
			DontDestroyOnLoad(this);
		}
	}

	void Start()
	{
		manualDailyQuest = BinaryDataManager.Instance.ManualDailyQuest;
		if (manualDailyQuest == null)
		{
			manualDailyQuest = Resources.Load<ManualDailyQuest>("Manual Game Data/Manual Daily Quest");
			if (manualDailyQuest == null)
			{
				Debug.LogError("Load resource failed!");
			}
		}
		// Loading comes before the time check, so a reset that is due in RefreshDailyQuest
		// replaces the loaded list.
		LoadDailyQuestData();
		StartCoroutine(GetTimeServer());
	}

	public ManualDailyQuest ManualDailyQuest
	{
		get
		{
			if (manualDailyQuest == null)
			{
				manualDailyQuest = Resources.Load<ManualDailyQuest>("Manual Game Data/Manual Daily Quest");
				if (manualDailyQuest == null)
				{
					Debug.LogError("Load resource failed!");
					return null;
				}
			}
			return manualDailyQuest;
		}
	}

	/// <summary>
	/// Build the daily quest list, starting with a random quest
	/// </summary>
	public void SelectDailyQuest()
	{
		if (dailyQuestData == null)
		{
			return;
		}

		dailyQuestData.listDailyQuest = new List<DailyQuestUnit>();
		//Select a random quest
		DailyQuestUnit tempQuest = ManualDailyQuest.listDailyQuest[UnityEngine.Random.Range(0, ManualDailyQuest.listDailyQuest.Count)];
		// The random pick becomes entry 0 and the loop appends every other distinct definition in
		// order: definitions A, B, C with a pick of B give B, A, C.
		dailyQuestData.listDailyQuest.Add(tempQuest);

		//Add the other quests
		for (int i = 0; i < manualDailyQuest.listDailyQuest.Count; i++)
		{
			tempQuest = manualDailyQuest.listDailyQuest[i];
			if (dailyQuestData.listDailyQuest.Contains(tempQuest))
			{
				continue;
			}
			else
			{
				dailyQuestData.listDailyQuest.Add(tempQuest);
			}
		}

		dailyQuestData.CurrentDailyQuestID = 0;
		dailyQuestData.CurrentProgress = 0;
		currentProgress = 0;
		currentDailyQuest = dailyQuestData.listDailyQuest[0].eDailyQuest;
	}

	public void NextToDailyQuest()
	{
		// After the last quest the index equals the list count, and the check below then leaves
		// the cached quest as it was.
		dailyQuestData.CurrentDailyQuestID++;
		dailyQuestData.CurrentProgress = 0;
		if (dailyQuestData.CurrentDailyQuestID < dailyQuestData.listDailyQuest.Count)
		{
			currentProgress = 0;
			currentDailyQuest = dailyQuestData.listDailyQuest[dailyQuestData.CurrentDailyQuestID].eDailyQuest;
		}
	}

	void LoadDailyQuestData()
	{
		string fileName = "/dailyQuestData.dat";
		if (File.Exists(Application.persistentDataPath + fileName))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream file = File.Open(Application.persistentDataPath + fileName, FileMode.Open);
			try
			{
				dailyQuestData = (DailyQuestData)formatter.Deserialize(file);
			}
			catch
			{
				// A corrupt file starts a new quest list, as a missing one does.
				dailyQuestData = new DailyQuestData();
				SelectDailyQuest();
			}
			file.Close();
		}
		else
        {
			BinaryFormatter formatter = new BinaryFormatter();
			// The file must exist before SaveDailyQuestData runs, because that method opens it
			// with FileMode.Open.
			FileStream file = File.Create(Application.persistentDataPath + fileName);
			dailyQuestData = new DailyQuestData();
			dailyQuestData.listDailyQuest = new List<DailyQuestUnit>();
			formatter.Serialize(file, dailyQuestData);
			file.Close();
            SelectDailyQuest();
            SaveDailyQuestData();
		}

		// Copies the restored data into the cached fields that ReportData compares against.
		currentProgress = dailyQuestData.CurrentProgress;
		if (dailyQuestData.CurrentDailyQuestID < dailyQuestData.listDailyQuest.Count)
		{
			currentDailyQuest = dailyQuestData.listDailyQuest[dailyQuestData.CurrentDailyQuestID].eDailyQuest;
		}
	}

	void SaveDailyQuestData()
	{
		string fileName = "/dailyQuestData.dat";
		BinaryFormatter formatter = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath + fileName, FileMode.Open);
		formatter.Serialize(file, dailyQuestData);
		file.Close();
	}

	public DailyQuestData DailyQuestData
	{
		get
		{
            return dailyQuestData;
		}
	}

	public int CurrentProgress
	{
		get
		{
            return currentProgress;
		}
		set
		{
            currentProgress = value;
			// Mirrors the value into the saved data so the next save keeps the progress.
			dailyQuestData.CurrentProgress = value;
		}
	}

	void OnApplicationQuit()
	{
		SaveDailyQuestData();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus == false)
		{
			SaveDailyQuestData();
		}
	}

	public void ReportData(EDailyQuest dailyQuest, int data)
	{
		if (dailyQuest == currentDailyQuest)
		{
			switch (dailyQuest)
			{
				case EDailyQuest.KILLAGAME:
				case EDailyQuest.RUNAGAME:
					// Per-game quests keep the best single value: with progress 10, a report of 7
					// leaves it at 10 and a report of 15 sets it to 15.
					if (data > currentProgress)
					{
						CurrentProgress = data;
					}
					break;
				case EDailyQuest.KILLADAY:
				case EDailyQuest.KILLBOSS:
				case EDailyQuest.USESAVEME:
				case EDailyQuest.USEPOWERUP:
					// Cumulative quests add each report; other quest kinds change nothing.
					CurrentProgress += data;
					break;
			}
		}
	}

    public IEnumerator GetTimeServer()
    {
        WWW getTime = new WWW(urlTimeServer);
        yield return getTime;
        JSONNode json = JSON.Parse(getTime.text);
        // Status 1 means current_time holds Unix seconds, which are converted to local time; any
        // other reply, or one that does not parse, falls back to the device clock.
        if (json != null && json["status"].AsInt == 1)
        {
            currentTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(json["current_time"].AsDouble).ToLocalTime();
        }
        else
        {
            currentTime = DateTime.Now;
        }
        RefreshDailyQuest(currentTime);
    }

    public void RefreshDailyQuest(DateTime currentTime)
    {
        DateTime LastLog = BinaryDataManager.Instance.GameStatistics.LastLogin.ToUniversalTime();
        DateTime LastLogin = new DateTime(LastLog.Year, LastLog.Month, LastLog.Day, 21, 0, 0, System.DateTimeKind.Utc);
        // The reset is at 21:00 UTC: a last login at 20:00 UTC becomes due at 21:00 that day, and
        // one at 22:00 UTC becomes due at 21:00 the next day.
        if (LastLogin.AddDays(LastLogin > LastLog ? 0 : 1) < currentTime.ToUniversalTime())
        {
            SelectDailyQuest();
            // Storing the new login time keeps the reset from repeating before the next 21:00
            // boundary.
            BinaryDataManager.Instance.GameStatistics.LastLogin = currentTime;
        }
    }
}
