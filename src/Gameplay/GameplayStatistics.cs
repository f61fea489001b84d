using UnityEngine;
namespace Gameplay
{
    /// <summary>
    /// Enemy killed in run game, just for statistics enemy has killed.
    /// </summary>
    public class GameplayStatistics : MonoBehaviour
    {
        /// <summary>
        /// The enemy killed a game, use for past this number to dailyquest.
        /// </summary>
        [SerializeField]
        int enemyKilledAGame;
        /// <summary>
        /// The player score manager.
        /// </summary>
        PlayerScoreManager playerScoreManager;

        /// <summary>
        /// Player component is cached after one second, presumably once the player exists; until
        /// then playerScoreManager is null.
        /// </summary>
        void Awake()
        {
            EnemyController.enemyKilled += EnemyKilledCallback;
            Invoke("CachePlayerComponent", 1f);
        }
        /// <summary>
        /// Caches the player component.
        /// </summary>
        void CachePlayerComponent()
        {
            playerScoreManager = ComponentCacher.Instance.PlayerScoreManager;
        }
        /// <summary>
        /// Called when [destroy].
        /// </summary>
        void OnDestroy()
        {
            EnemyController.enemyKilled -= EnemyKilledCallback;
            EnemyKilledStatistics();
            try
            {
                playerScoreManager.PlayerScoreStatistics();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Enemies the killed callback.
        /// </summary>
        void EnemyKilledCallback()
        {
            enemyKilledAGame++;
        }
        /// <summary>
        /// Enemies the killed statistics.
        /// </summary>
        void EnemyKilledStatistics()
        {
            if (GameplayConstructor.Instance.GameMode == GameMode.TRYCHARACTER)
                return;
            BinaryDataManager.Instance.GameStatistics.TotalEnemyKilled += enemyKilledAGame;
            if (enemyKilledAGame > BinaryDataManager.Instance.GameStatistics.EnemyKilledAGame)
            {
                BinaryDataManager.Instance.GameStatistics.EnemyKilledAGame = enemyKilledAGame;
            }
            // Each quest report is guarded separately so a failure in one does not skip the other.
            try
            {
                //Reports the data daily quest.
                DailyQuestManager.Instance.ReportData(EDailyQuest.KILLAGAME, enemyKilledAGame);
            }
            catch
            {
            }
            try
            {
                DailyQuestManager.Instance.ReportData(EDailyQuest.KILLADAY, enemyKilledAGame);
            }
            catch
            {
            }
            //Set back to zero.
            enemyKilledAGame = 0;
        }
        /// <summary>
        /// Gets or sets the enemy killed a game.
        /// </summary>
        /// <value>The enemy killed a game.</value>
        public int EnemyKilledAGame
        {
            get
            {
                return enemyKilledAGame;
            }
            set
            {
                enemyKilledAGame = value;
            }
        }
        /// <summary>
        /// Gets or sets the distance run a game.
        /// </summary>
        /// <value>The distance run a game.</value>
        public int DistanceRunAGame
        {
            get
            {
                return BinaryDataManager.Instance.GameStatistics.DistanceRunAGame;
            }
            set
            {
                BinaryDataManager.Instance.GameStatistics.DistanceRunAGame = value;
            }
        }
        /// <summary>
        /// Gets or sets the total distance run.
        /// </summary>
        /// <value>The total distance run.</value>
        public int TotalDistanceRun
        {
            get
            {
                return BinaryDataManager.Instance.GameStatistics.TotalDistanceRun;
            }
            set
            {
                BinaryDataManager.Instance.GameStatistics.TotalDistanceRun = value;
            }
        }
        /// <summary>
        /// Gets or sets the high score.
        /// </summary>
        /// <value>The high score.</value>
        public int HighScore
        {
            get
            {
                return BinaryDataManager.Instance.GameStatistics.HighScore;
            }
            set
            {
                BinaryDataManager.Instance.GameStatistics.HighScore = value;
            }
        }
        /// <summary>
        /// Sends the distance run.
        /// </summary>
        public void SendDistanceRun()
        {
            AnalyticsManager.Instance.SendEvent("Thanh tich", "Gameover", "Distance", playerScoreManager.DistanceRun);
        }
    }
}
