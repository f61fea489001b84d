/*
 * Links the game's local save data to Google Play saved games. Start subscribes to connection and
 * snapshot events and connects if not already connected, and OnDestroy removes the same handlers
 * from these static events so a destroyed component is not invoked. Saving runs a coroutine that
 * waits for the end of the frame and then uploads a snapshot whose payload is the JSON from
 * CreateDataToSend. A loaded snapshot is handed to BinaryDataManager before the scene at build
 * index 1 is loaded, and conflicts keep whichever snapshot was modified later. The plain classes
 * below are JSON shapes for the saved data.
 */
using SA.Common.Models;
using SA.Common.Pattern;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameDataRestore : MonoBehaviour {
    private void Start() {
        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            OnPlayerConnected();
        }
        else {
            Singleton<GooglePlayConnection>.Instance.Connect();
        }
    }

    private void ActionNewGameSaveRequest() {
    }

    /// <summary>
    /// Started by SaveGameDataOnCloud. The result handler is added just before the upload and
    /// removes itself when the result arrives, so each save adds one subscription.
    /// </summary>
    private IEnumerator MakeScreenshotAndSaveGameData() {
        yield return new WaitForEndOfFrame();

        var currentSaveName = "Test Save Game";
        var description = "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");

        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(currentSaveName, description,
            null, CreateDataToSend(), 20000L);
    }

    /// <summary>
    /// Detaches itself first so repeated saves do not stack handlers, then only logs the result
    /// message.
    /// </summary>
    private void ActionGameSaveResult(GP_SpanshotLoadResult result) {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        Debug.Log("ActionGameSaveResult: " + result.Message);
    }

    /// <summary>
    /// Failed loads are ignored. On success the snapshot's string data goes to BinaryDataManager
    /// before the scene change, so the next scene starts after the read.
    /// </summary>
    private void ActionGameSaveLoaded(GP_SpanshotLoadResult result) {
        if (result.IsSucceeded) {
            BinaryDataManager.Instance.ReadDataFromServer(result.Snapshot.stringData);
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Keeps the local snapshot unless the server one has a strictly later LastModifiedTimestamp,
    /// so on a tie the local snapshot wins.
    /// </summary>
    private void ActionConflict(GP_SnapshotConflict result) {
        var localSnapshot = result.Snapshot;
        var serverSnapshot = result.ConflictingSnapshot;
        GP_Snapshot savedSnapshot = localSnapshot;
        if (localSnapshot.meta.LastModifiedTimestamp < serverSnapshot.meta.LastModifiedTimestamp)
            savedSnapshot = serverSnapshot;

        result.Resolve(savedSnapshot);
    }

    private void OnConnectionResult(GooglePlayConnectionResult result) {
    }

    private void OnPlayerConnected() {
    }


    private void OnPlayerDisconnected() {
    }

    /// <summary>
    /// Wraps the string from SaveDataToJson in SentJsonData, so the uploaded text is a JSON object
    /// whose single data field holds that string.
    /// </summary>
    public string CreateDataToSend() {
        return JsonUtility.ToJson(new SentJsonData {
            data = BinaryDataManager.Instance.SaveDataToJson()
        });
    }

    /// <summary>
    /// Opens the Google Play saved-games screen, listing at most five saves.
    /// </summary>
    public void LoadGame() {
        var maxNumberOfSavedGamesToShow = 5;
        Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI("See My Saves", maxNumberOfSavedGamesToShow, true, true);
    }

    private void ActionAvailableGameSavesLoaded(GooglePlayResult res) {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

        if (res.IsSucceeded) {
            var saves = Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves;
            if (saves.Count > 0) {
                Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(saves[0].Title);
            }
        }
        else {
            AndroidMessage.Create("Fail", "Available Game Saves Load failed");
        }
    }

    public void SaveGame() {
    }

    public void SaveGameDataOnCloud() {
        StartCoroutine(MakeScreenshotAndSaveGameData());
    }

    private void OnDestroy() {
        GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= ActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
    }
}

/// <summary>
/// JSON shape of saved player values. Pet, hero and quest entries are each stored as JSON strings
/// in fixed-size arrays.
/// </summary>
public class SaveData {
    public int gold;
    public int stamina;
    public int headstoneMaterial;
    public int dogBoneMaterial;
    public int hotdogMaterial;
    public int fireTailMaterial;
    public int iceStoneMaterial;
    public string[] arrJsonPetData = new string[6];
    public string[] arrJsonHeroData = new string[6];
    public string[] arrJsonQuestData = new string[8];
}

public class JsonPetData {
    public int level;
    public bool unlocked;
}

public class JsonHeroData {
    public bool unlocked;
    public int[] levelSkill;
}

public class SentJsonData {
    public string data;
}

/// <summary>
/// Progress of one main quest: its kind, the index of its current target and its progress count.
/// </summary>
public class JsonMainQuestData {
    public EMainQuest eMainQuest;
    public int currentTargetIndex;
    public int currentProgresss;
}
