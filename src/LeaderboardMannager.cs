/*
 * Shows a Google Play leaderboard in a custom UI: up to five top players in the topPlayer slots
 * plus the local player's own row. Start connects or, if SoundManager already records a
 * connection, submits the last saved score; the connect callback and each submit callback lead to
 * a score load, and the loaded-scores callback fills the slots. Each load call shows a native
 * preloader that a five-second coroutine hides if no scores arrive. displayTime and
 * displayCollection are shared between the request and the callback, which uses them to pick the
 * score list to read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SA.Common.Pattern;

public class LeaderboardMannager : MonoBehaviour
{
    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
    
    GPLeaderBoard loadedLeaderBoard;
    private GPBoardTimeSpan displayTime = GPBoardTimeSpan.ALL_TIME;
    private GPCollectionType displayCollection = GPCollectionType.Public;
    public CustomePlayer[] topPlayer;
    public CustomePlayer currentPlayer;
    public Text playerRank;

    private int scrollItemIndex;
    private IEnumerator coroutineShowPreloader;

    void Start()
    {
        // Without network reachability nothing subscribes or connects, so the board stays
        // untouched for this scene.
        if (!InternetStatus())
            return;
        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;
        GooglePlayManager.ActionScoreSubmited += OnScoreSbumitted;
        GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived;

        if (SoundManager.Instance.connectState != GPConnectionState.STATE_CONNECTED)
            Singleton<GooglePlayConnection>.Instance.Connect();
        else
            SubmitScore(BinaryDataManager.Instance.GameStatistics.TheLastScore);

    }

    public bool InternetStatus()
    {
        // Any reachability other than NotReachable counts as online; this reports a network route,
        // not that the service answers.
        if ((Application.internetReachability == NetworkReachability.NotReachable))
            return false;
        else
            return true;
    }
    public void LoadScore()
    {
        HidePreLoader();
        // Uses whatever time span and collection the last call set, since LoadScore does not reset
        // them.
        coroutineShowPreloader = CoroutineShowPreloader("Score loading", "please wait...");
        StartCoroutine(coroutineShowPreloader);
        Singleton<GooglePlayManager>.Instance.LoadTopScores(LEADERBOARD_ID, displayTime, displayCollection, 5);
    }
    public void LoadScoreDaily()
    {
        HidePreLoader();
        coroutineShowPreloader = CoroutineShowPreloader("Score loading", "please wait...");
        StartCoroutine(coroutineShowPreloader);
        displayTime = GPBoardTimeSpan.DAILY;
        displayCollection = GPCollectionType.Public;
        Singleton<GooglePlayManager>.Instance.LoadTopScores(LEADERBOARD_ID, displayTime, displayCollection, 5);
        // Passes the board kept from the previous score load, which is null until one has arrived.
        Singleton<GooglePlayManager>.Instance.UpdatePlayerScoreLocal(loadedLeaderBoard);
    }
    public void LoadScoreAllTime()
    {
        HidePreLoader();
        coroutineShowPreloader = CoroutineShowPreloader("Score loading", "please wait...");
        StartCoroutine(coroutineShowPreloader);
        displayTime = GPBoardTimeSpan.ALL_TIME;
        displayCollection = GPCollectionType.Public;
        Singleton<GooglePlayManager>.Instance.LoadTopScores(LEADERBOARD_ID, displayTime, displayCollection, 5);
    }
    public void LoadScoreFriends()
    {
        HidePreLoader();
        coroutineShowPreloader = CoroutineShowPreloader("Score loading", "please wait...");
        StartCoroutine(coroutineShowPreloader);
        displayTime = GPBoardTimeSpan.ALL_TIME;
        displayCollection = GPCollectionType.Friends;
        Singleton<GooglePlayManager>.Instance.LoadTopScores(LEADERBOARD_ID, displayTime, displayCollection, 5);
    }

    private void UpdateScoresDisaplay(int rank, string name, string score, Texture2D icon)
    {
        int _rankIndex = 0;
        // Any exception, such as a rank past the slot count or a null icon reaching icon.width, is
        // swallowed, leaving that slot with whatever steps completed before it.
        try
        {
            // rank is 1-based: rank 1 fills topPlayer[0].
            topPlayer[rank - 1].playerName.text = name;
            ++_rankIndex;
            topPlayer[rank - 1].playerScore.text = score;
            ++_rankIndex;
            topPlayer[rank - 1].playerAvatar.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0.5f, 0.5f));
            ++_rankIndex;
            topPlayer[rank - 1].playerAvatar.rectTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            ++_rankIndex;
            topPlayer[rank - 1].gameObject.SetActive(true);
            ++_rankIndex;
        }
        catch
        {
        }
    }
    private void UpdatePlayerScore(int rank, string name, string score, Texture2D icon)
    {
        currentPlayer.gameObject.SetActive(true);
        playerRank.text = rank.ToString();
        // The row shows a localized label from SoundManager instead of the name argument.
        currentPlayer.playerName.text = SoundManager.Instance.GetString("Me word");
        currentPlayer.playerScore.text = score;
        // Without an icon the previous sprite stays on the row.
        if (icon != null)
            currentPlayer.playerAvatar.sprite = Sprite.Create(icon, new Rect(0, 0, icon.width, icon.height), new Vector2(0.5f, 0.5f));
        currentPlayer.playerAvatar.rectTransform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
    void SubmitScore(long score)
    {
        Singleton<GooglePlayManager>.Instance.SubmitScoreById(LEADERBOARD_ID, score);
    }

    void OnPlayerDisconnected()
    {
    }

    void OnPlayerConnected()
    {
        // Requests the all-time public top five regardless of the current display fields, though
        // the callback reads the list selected by those fields.
        Singleton<GooglePlayManager>.Instance.LoadTopScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.Public, 5);
        SoundManager.Instance.connectState = GPConnectionState.STATE_CONNECTED;
        SubmitScore(BinaryDataManager.Instance.GameStatistics.TheLastScore);
    }

    void OnConnectionResult(GooglePlayConnectionResult result)
    {
    }

    void ActionScoreRequestReceived(GooglePlayResult obj)
    {
        // The counter restarts per response so ranks run from 1 over the scores whose player is
        // known.
        scrollItemIndex = 0;
        HidePreLoader();
        loadedLeaderBoard = Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID);
        if (loadedLeaderBoard == null) return;
        List<GPScore> _scoresList = loadedLeaderBoard.GetScoresList(displayTime, displayCollection);
        // All slots are hidden first; only those filled below are shown again, so a shorter list
        // leaves the rest hidden.
        for (int i = 0; i < topPlayer.Length; ++i)
        {
            topPlayer[i].gameObject.SetActive(false);
        }
        foreach (GPScore s in _scoresList)
        {
            if (s != null)
            {
                GooglePlayerTemplate _player = Singleton<GooglePlayManager>.Instance.GetPlayerById(s.PlayerId);
                if (_player != null)
                {
                    // Rank comes from this running count, not from the score's own Rank, so
                    // skipped entries leave no gaps.
                    ++scrollItemIndex;
                    UpdateScoresDisaplay(scrollItemIndex, s.Player.name, s.LongScore.ToString(), s.Player.icon);
                }
            }
        }
        // The player's row stays hidden when the board has no score for them under the current
        // filters.
        currentPlayer.gameObject.SetActive(false);
        GPScore _scoreCurrent = loadedLeaderBoard.GetScoreByPlayerId(Singleton<GooglePlayManager>.Instance.player.playerId, displayTime, displayCollection);
        if (_scoreCurrent == null)
            return;
        UpdatePlayerScore(_scoreCurrent.Rank, _scoreCurrent.Player.name, _scoreCurrent.LongScore.ToString(), _scoreCurrent.Player.icon);

    }

    void OnScoreSbumitted(GP_LeaderboardResult result)
    {
        // Each submit callback, whatever its result, refreshes the view with the all-time public
        // board.
        LoadScoreAllTime();
    }

    void OnDestroy()
    {
        // Handlers are removed even when Start returned early; removing a handler that was never
        // added has no effect.
        GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResult;
        GooglePlayManager.ActionScoreSubmited -= OnScoreSbumitted;
        GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived;
    }
    /// <summary>
    /// Shows the native preloader, with a fallback that hides it after 5 seconds if no scores
    /// arrive. The callers stop any previous fallback before this one starts.
    /// </summary>
    IEnumerator CoroutineShowPreloader(string title, string message)
    {
        AndroidNativeUtility.ShowPreloader(title, message);
        yield return new WaitForSeconds(5.0f);
        AndroidNativeUtility.HidePreloader();
    }
    private void HidePreLoader()
    {
        if (coroutineShowPreloader != null)
        {
            StopCoroutine(coroutineShowPreloader);
        }
        AndroidNativeUtility.HidePreloader();
    }
    public void ShowDefaultLeaderBoardsUI()
    {
        Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(LEADERBOARD_ID);
    }
}
