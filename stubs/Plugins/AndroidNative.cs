// Stand-in for Stan's Assets Android Native plug-in (global namespace, SA.Common.Pattern.Singleton<T>): billing answers unpaid, Google Play sign-in, leaderboard, saved games in files, printed ads/analytics/toasts/share, a dialog answered by the host; every result arrives on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;
using SA.Common.Pattern;

namespace SA.Common.Pattern
{
    /// <summary>
    /// MonoBehaviour singleton, created on first use on its own DontDestroyOnLoad GameObject.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}

// ---------------------------------------------------------------- billing

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    private readonly bool isSuccess;
    private readonly GooglePurchaseTemplate purchase;

    public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase)
    {
        this.isSuccess = isSuccess;
        this.purchase = purchase;
    }

    public bool IsSuccess { get { return isSuccess; } }
    public GooglePurchaseTemplate Purchase { get { return purchase; } }
}

public class AndroidInventory
{
    internal readonly HashSet<string> owned = new HashSet<string>();

    public bool IsProductPurchased(string SKU)
    {
        return owned.Contains(SKU);
    }
}

public class AN_InAppClient
{
    private readonly List<string> products = new List<string>();
    private readonly AndroidInventory inventory = new AndroidInventory();

    public AndroidInventory Inventory { get { return inventory; } }

    public void AddProduct(string SKU)
    {
        if (!products.Contains(SKU))
            products.Add(SKU);
    }

    public void Connect()
    {
        // Billing setup always reports success in this stub, without contacting Google Play; on a
        // device it can fail, for example when the store is unavailable.
        PluginRunner.Later(() => AndroidInAppPurchaseManager.RaiseSetupFinished(new BillingResult(true, null)));
    }

    public void RetrieveProducDetails()
    {
        // This always reports success but fetches nothing from Google Play, so no product prices
        // or titles become available, unlike the plug-in.
        PluginRunner.Later(() => AndroidInAppPurchaseManager.RaiseRetrieveFinished(new BillingResult(true, null)));
    }

    /// <summary>
    /// Unpaid unless a test called AndroidInAppPurchaseManager.SetPaidForTest(SKU): then the purchase succeeds and the
    /// product is owned until consumed.
    /// </summary>
    public void Purchase(string SKU)
    {
        bool paid = AndroidInAppPurchaseManager.paid.Contains(SKU);
        Debug.Log("[Billing] Purchase " + SKU + (paid ? ": paid" : ": not paid"));
        PluginRunner.Later(() =>
        {
            if (paid)
                inventory.owned.Add(SKU);
            AndroidInAppPurchaseManager.RaisePurchased(new BillingResult(paid, new GooglePurchaseTemplate { SKU = SKU }));
        });
    }

    public void Consume(string SKU)
    {
        PluginRunner.Later(() =>
        {
            bool owned = inventory.owned.Remove(SKU);
            if (owned)
                AndroidInAppPurchaseManager.paid.Remove(SKU);
            Debug.Log("[Billing] Consume " + SKU + (owned ? ": consumed" : ": not owned"));
            AndroidInAppPurchaseManager.RaiseConsumed(new BillingResult(owned, new GooglePurchaseTemplate { SKU = SKU }));
        });
    }
}

public static class AndroidInAppPurchaseManager
{
    private static readonly AN_InAppClient client = new AN_InAppClient();
    internal static readonly HashSet<string> paid = new HashSet<string>();

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    public static AN_InAppClient Client { get { return client; } }

    /// <summary>
    /// For tests: the player has paid for this product, so its next purchase succeeds.
    /// </summary>
    public static void SetPaidForTest(string sku)
    {
        paid.Add(sku);
    }

    internal static void RaisePurchased(BillingResult result)
    {
        if (ActionProductPurchased != null)
            ActionProductPurchased(result);
    }

    internal static void RaiseConsumed(BillingResult result)
    {
        if (ActionProductConsumed != null)
            ActionProductConsumed(result);
    }

    internal static void RaiseSetupFinished(BillingResult result)
    {
        if (ActionBillingSetupFinished != null)
            ActionBillingSetupFinished(result);
    }

    internal static void RaiseRetrieveFinished(BillingResult result)
    {
        if (ActionRetrieveProducsFinished != null)
            ActionRetrieveProducsFinished(result);
    }
}

// ---------------------------------------------------------------- Google Play: results, sign-in

public class GooglePlayResult
{
    private readonly bool isSucceeded;
    private readonly string message;

    public GooglePlayResult(bool isSucceeded, string message)
    {
        this.isSucceeded = isSucceeded;
        this.message = message;
    }

    public bool IsSucceeded { get { return isSucceeded; } }
    public string Message { get { return message; } }
}

public class GooglePlayConnectionResult
{
}

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    private static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public static GPConnectionState State { get { return state; } }

    /// <summary>
    /// Connects on a later frame; every call reports the connection.
    /// </summary>
    public void Connect()
    {
        // Sign-in always succeeds in this stub, as the fixed local player. On a device the Google
        // Play sign-in can fail or be cancelled, and then no connected event follows.
        PluginRunner.Later(() =>
        {
            state = GPConnectionState.STATE_CONNECTED;
            Debug.Log("[GooglePlay] Connected as " + GooglePlayManager.PlayerId);
            if (ActionConnectionResultReceived != null)
                ActionConnectionResultReceived(new GooglePlayConnectionResult());
            if (ActionPlayerConnected != null)
                ActionPlayerConnected();
        });
    }
}

// ---------------------------------------------------------------- Google Play: leaderboard

public enum GPBoardTimeSpan
{
    ALL_TIME,
    DAILY
}

public enum GPCollectionType
{
    Public,
    Friends
}

public class GooglePlayerTemplate
{
    public string playerId;
    public string name;
    public Texture2D icon;
}

public class GPScore
{
    public string PlayerId;
    public GooglePlayerTemplate Player;
    public long LongScore;
    public int Rank;
}

public class GPLeaderBoard
{
    internal GPScore best;

    /// <summary>
    /// Both arguments are ignored. The list holds at most the local player's best score, while
    /// Google Play also returns the other players' scores it has loaded.
    /// </summary>
    public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        List<GPScore> list = new List<GPScore>();
        if (best != null)
            list.Add(best);
        return list;
    }

    public GPScore GetScoreByPlayerId(string playerId, GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return best != null && best.PlayerId == playerId ? best : null;
    }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GP_LeaderboardResult(bool isSucceeded, string message) : base(isSucceeded, message)
    {
    }
}

/// <summary>
/// One player ("player"); each leaderboard keeps that player's best submitted score, for every time span and collection,
/// in persistentDataPath/Leaderboards.json, so it outlives a restart as Google Play's does.
/// </summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
    internal const string PlayerId = "player";
    private static GooglePlayerTemplate localPlayer;

    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GP_LeaderboardResult> ActionScoresListLoaded;

    public GooglePlayerTemplate player
    {
        get
        {
            if (localPlayer == null)
                localPlayer = new GooglePlayerTemplate { playerId = PlayerId, name = PlayerId };
            if (localPlayer.icon == null)
                localPlayer.icon = new Texture2D(64, 64, TextureFormat.RGB24, false);
            return localPlayer;
        }
    }

    private static string BoardsFile
    {
        get { return Path.Combine(Application.persistentDataPath, "Leaderboards.json"); }
    }

    /// <summary>The best score of each leaderboard, by its id.</summary>
    private static Dictionary<string, long> Bests()
    {
        return File.Exists(BoardsFile) ? JsonSerializer.Deserialize<Dictionary<string, long>>(File.ReadAllText(BoardsFile)) : new Dictionary<string, long>();
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        Dictionary<string, long> bests = Bests();
        long best;
        if (!bests.TryGetValue(leaderboardId, out best) || score > best)
        {
            bests[leaderboardId] = best = score;
            File.WriteAllText(BoardsFile, JsonSerializer.Serialize(bests));
        }
        Debug.Log("[GooglePlay] Score " + score + " submitted to " + leaderboardId + ", best " + best);
        PluginRunner.Later(() =>
        {
            if (ActionScoreSubmited != null)
                ActionScoreSubmited(new GP_LeaderboardResult(true, "Score submitted"));
        });
    }

    public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        // Nothing is fetched, and every call reports success regardless of the arguments. The
        // board's contents come only from the local file, read through GetLeaderBoard.
        PluginRunner.Later(() =>
        {
            if (ActionScoresListLoaded != null)
                ActionScoresListLoaded(new GP_LeaderboardResult(true, "Scores loaded"));
        });
    }

    /// <summary>
    /// The body is empty in this stub, so the board passed in is not changed.
    /// </summary>
    public void UpdatePlayerScoreLocal(GPLeaderBoard leaderboard)
    {
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        GPLeaderBoard board = new GPLeaderBoard();
        long best;
        if (Bests().TryGetValue(leaderboardId, out best))
            board.best = new GPScore { PlayerId = PlayerId, Player = player, LongScore = best, Rank = 1 };
        return board;
    }

    public GooglePlayerTemplate GetPlayerById(string playerId)
    {
        return playerId == PlayerId ? player : null;
    }

    public void ShowLeaderBoardById(string leaderboardId)
    {
        GPLeaderBoard board = GetLeaderBoard(leaderboardId);
        Debug.Log("[GooglePlay] Leaderboard " + leaderboardId + ": " + (board.best != null ? PlayerId + " " + board.best.LongScore : "no scores"));
    }
}

// ---------------------------------------------------------------- Google Play: saved games

public class GP_SnapshotMeta
{
    public string Title;
    public long LastModifiedTimestamp;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta;
    private readonly string data;

    public GP_Snapshot(GP_SnapshotMeta meta, string data)
    {
        this.meta = meta;
        this.data = data;
    }

    public string stringData { get { return data; } }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    private readonly GP_Snapshot snapshot;

    public GP_SpanshotLoadResult(bool isSucceeded, string message, GP_Snapshot snapshot) : base(isSucceeded, message)
    {
        this.snapshot = snapshot;
    }

    public GP_Snapshot Snapshot { get { return snapshot; } }
}

public class GP_SnapshotConflict
{
    private readonly GP_Snapshot snapshot;
    private readonly GP_Snapshot conflictingSnapshot;

    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        this.snapshot = snapshot;
        this.conflictingSnapshot = conflictingSnapshot;
    }

    public GP_Snapshot Snapshot { get { return snapshot; } }
    public GP_Snapshot ConflictingSnapshot { get { return conflictingSnapshot; } }

    /// <summary>
    /// Keeps the chosen snapshot and loads it.
    /// </summary>
    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.Write(snapshot.meta.Title, snapshot.stringData);
        GooglePlaySavedGamesManager.LoadLater(snapshot.meta.Title);
    }
}

/// <summary>
/// Each snapshot is a JSON file under persistentDataPath/SavedGames holding its title, description, time stamp and string data.
/// </summary>
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action ActionNewGameSaveRequest;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static event Action<GP_SnapshotConflict> ActionConflict;
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;

    private class SnapshotFile
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public long LastModifiedTimestamp { get; set; }
        public long PlayedTime { get; set; }
        public string Data { get; set; }
    }

    private static string Folder
    {
        get { return Path.Combine(Application.persistentDataPath, "SavedGames"); }
    }

    private static string FileOf(string title)
    {
        StringBuilder sb = new StringBuilder();
        char[] invalid = Path.GetInvalidFileNameChars();
        foreach (char c in title)
            sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
        return Path.Combine(Folder, sb.ToString() + ".json");
    }

    internal static GP_Snapshot Write(string title, string data)
    {
        return Write(new SnapshotFile { Title = title, Description = string.Empty, Data = data });
    }

    private static GP_Snapshot Write(SnapshotFile file)
    {
        file.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Directory.CreateDirectory(Folder);
        File.WriteAllText(FileOf(file.Title), JsonSerializer.Serialize(file));
        return ToSnapshot(file);
    }

    private static GP_Snapshot ToSnapshot(SnapshotFile file)
    {
        return new GP_Snapshot(new GP_SnapshotMeta { Title = file.Title, LastModifiedTimestamp = file.LastModifiedTimestamp }, file.Data);
    }

    private static List<SnapshotFile> ReadAll()
    {
        List<SnapshotFile> files = new List<SnapshotFile>();
        if (Directory.Exists(Folder))
        {
            foreach (string path in Directory.GetFiles(Folder, "*.json"))
                files.Add(JsonSerializer.Deserialize<SnapshotFile>(File.ReadAllText(path)));
        }
        files.Sort((a, b) => b.LastModifiedTimestamp.CompareTo(a.LastModifiedTimestamp));
        return files;
    }

    internal static void LoadLater(string title)
    {
        PluginRunner.Later(() =>
        {
            GP_SpanshotLoadResult result;
            if (File.Exists(FileOf(title)))
            {
                SnapshotFile file = JsonSerializer.Deserialize<SnapshotFile>(File.ReadAllText(FileOf(title)));
                result = new GP_SpanshotLoadResult(true, "Snapshot loaded: " + title, ToSnapshot(file));
            }
            else
            {
                result = new GP_SpanshotLoadResult(false, "No snapshot named " + title, null);
            }
            Debug.Log("[SavedGames] " + result.Message);
            if (ActionGameSaveLoaded != null)
                ActionGameSaveLoaded(result);
        });
    }

    public List<GP_SnapshotMeta> AvailableGameSaves
    {
        get
        {
            List<GP_SnapshotMeta> metas = new List<GP_SnapshotMeta>();
            foreach (SnapshotFile file in ReadAll())
                metas.Add(ToSnapshot(file).meta);
            return metas;
        }
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
    {
        // The cover image is ignored in this stub. The snapshot is written to a file at once,
        // before the save result is reported.
        GP_Snapshot snapshot = Write(new SnapshotFile { Title = name, Description = description, PlayedTime = PlayedTime, Data = spanshotData });
        Debug.Log("[SavedGames] Snapshot saved: " + name + " (" + description + ")");
        PluginRunner.Later(() =>
        {
            if (ActionGameSaveResult != null)
                ActionGameSaveResult(new GP_SpanshotLoadResult(true, "Snapshot saved: " + name, snapshot));
        });
    }

    /// <summary>
    /// Headless picker: the player picks the newest snapshot, which is loaded; with none, nothing is loaded.
    /// </summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        // The maximum count and the add and delete flags are ignored in this stub. The player is
        // never shown a list, so a save can neither be added nor deleted from here.
        List<SnapshotFile> files = ReadAll();
        Debug.Log("[SavedGames] " + title + ": " + files.Count + " saved game(s)");
        if (files.Count > 0)
            LoadLater(files[0].Title);
    }

    public void LoadSpanshotByName(string name)
    {
        LoadLater(name);
    }
}

// ---------------------------------------------------------------- ads, analytics

public class AndroidAdMobController : Singleton<AndroidAdMobController>
{
    public event Action OnInterstitialLoaded;
    public event Action OnInterstitialOpened;

    private string interstitialUnitId;

    public void Init(string bannersUnitId, string interstisialsUnitId)
    {
        interstitialUnitId = interstisialsUnitId;
        Debug.Log("[AdMob] Init banners '" + bannersUnitId + "', interstitials '" + interstisialsUnitId + "'");
    }

    public void SetInterstisialsUnitID(string unitId)
    {
        interstitialUnitId = unitId;
        Debug.Log("[AdMob] Interstitial unit " + unitId);
    }

    public void LoadInterstitialAd()
    {
        Debug.Log("[AdMob] Load interstitial " + interstitialUnitId);
        // Every load reports success. A real ad request can fail, for example with no network or
        // no ad to fill it.
        PluginRunner.Later(() =>
        {
            if (OnInterstitialLoaded != null)
                OnInterstitialLoaded();
        });
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("[AdMob] Show interstitial " + interstitialUnitId);
        // The ad is reported as opened even when no load was requested or completed.
        PluginRunner.Later(() =>
        {
            if (OnInterstitialOpened != null)
                OnInterstitialOpened();
        });
    }

    public void StartInterstitialAd()
    {
        LoadInterstitialAd();
        ShowInterstitialAd();
    }
}

public class AndroidGoogleAnalytics : Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking()
    {
        Debug.Log("[Analytics] Start tracking");
    }

    public void SendView(string appScreen)
    {
        Debug.Log("[Analytics] View " + appScreen);
    }

    public void SendEvent(string category, string action, string label)
    {
        Debug.Log("[Analytics] Event " + category + " / " + action + " / " + label);
    }

    public void SendEvent(string category, string action, string label, long value)
    {
        Debug.Log("[Analytics] Event " + category + " / " + action + " / " + label + " = " + value);
    }

    public void SendTiming(string category, long intervalInMilliseconds, string name, string label)
    {
        Debug.Log("[Analytics] Timing " + category + " / " + name + " / " + label + " = " + intervalInMilliseconds);
    }
}

// ---------------------------------------------------------------- toasts, messages, dialogs, preloader, permissions, share

public static class AndroidToast
{
    public static void ShowToastNotification(string text)
    {
        Debug.Log("[Toast] " + text);
    }

    /// <summary>
    /// The duration argument is ignored in this stub; the text is only logged.
    /// </summary>
    public static void ShowToastNotification(string text, int duration)
    {
        Debug.Log("[Toast] " + text);
    }
}

public class AndroidMessage
{
    public static AndroidMessage Create(string title, string message)
    {
        // Only logs in this stub; no message box appears on screen.
        Debug.Log("[Message] " + title + ": " + message);
        return new AndroidMessage();
    }

    public static AndroidMessage Create(string title, string message, string ok)
    {
        Debug.Log("[Message] " + title + ": " + message + " [" + ok + "]");
        return new AndroidMessage();
    }
}

public enum AndroidDialogResult
{
    YES,
    NO
}

/// <summary>
/// A native yes/no dialog: it waits until the host answers it with AnswerPending.
/// </summary>
public class AndroidDialog
{
    private static readonly List<AndroidDialog> pending = new List<AndroidDialog>();

    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        Debug.Log("[Dialog] " + title + ": " + message + " [" + yes + "/" + no + "]");
        AndroidDialog dialog = new AndroidDialog();
        pending.Add(dialog);
        return dialog;
    }

    /// <summary>
    /// Host hook (`answer yes|no`): answers the newest open dialog; its ActionComplete runs on the next frame.
    /// </summary>
    public static void AnswerPending(bool yes)
    {
        if (pending.Count == 0)
        {
            Debug.Log("[Dialog] no dialog is open");
            return;
        }
        AndroidDialog dialog = pending[pending.Count - 1];
        pending.RemoveAt(pending.Count - 1);
        AndroidDialogResult result = yes ? AndroidDialogResult.YES : AndroidDialogResult.NO;
        Debug.Log("[Dialog] answered " + result);
        PluginRunner.Later(() =>
        {
            if (dialog.ActionComplete != null)
                dialog.ActionComplete(result);
        });
    }
}

public static class AndroidNativeUtility
{
    private static bool shown;

    public static void ShowPreloader(string title, string message)
    {
        shown = true;
        Debug.Log("[Preloader] " + title + ": " + message);
    }

    public static void HidePreloader()
    {
        if (shown)
            Debug.Log("[Preloader] hidden");
        shown = false;
    }
}

public enum AN_Permission
{
    WRITE_EXTERNAL_STORAGE
}

public class AN_GrantPermissionsResult
{
}

public class PermissionsManager : Singleton<PermissionsManager>
{
    private static readonly HashSet<AN_Permission> granted = new HashSet<AN_Permission>();

    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool IsPermissionGranted(AN_Permission permission)
    {
        return granted.Contains(permission);
    }

    /// <summary>
    /// The player grants every requested permission; the result arrives on a later frame.
    /// </summary>
    public void RequestPermissions(params AN_Permission[] permissions)
    {
        PluginRunner.Later(() =>
        {
            foreach (AN_Permission p in permissions)
            {
                granted.Add(p);
                Debug.Log("[Permissions] " + p + " granted");
            }
            if (ActionPermissionsRequestCompleted != null)
                ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult());
        });
    }
}

public static class AndroidSocialGate
{
    /// <summary>
    /// Only logs in this stub; no share sheet opens, and the texture is never sent anywhere.
    /// </summary>
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
    {
        Debug.Log("[Share] " + caption + " " + message + (texture != null ? " image " + texture.width + "x" + texture.height : "") + (string.IsNullOrEmpty(packageNamePattern) ? "" : " to " + packageNamePattern));
    }
}
