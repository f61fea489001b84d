/*
 * Loads the stage layout for the current mode and stage number, and turns each ground piece passed
 * into sub-stage progress, javelin trap triggers and the boss call. Awake loads the data and finds
 * the game state manager, javelin trigger and progress bar. START or COMEOUTPORTAL then computes
 * the stage length and first sub-stage once per loaded stage, and GroundPassed moves through the
 * sub-stages. After the last sub-stage it raises INVOKEBOSS once, or in trial mode runs the
 * finishing sequence. SWITCHSTAGE records the high stage and loads the next stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Variable;


namespace Gameplay
{
    public class StageManager : MonoBehaviour
    {
        public StageData stageData;
        [HideInInspector]
        public int currentSubStage;
        [HideInInspector]
        public int numberOfGroundPassed;
        [HideInInspector]
        private int groundPassedInCurrentSubStage;
        [HideInInspector]
        public int numberOfBoss;
        [HideInInspector]
        public int totalGroundStage;
        [HideInInspector]
        public RangeValue enemyRangeValue = new RangeValue();

        [HideInInspector]
        public RangeValue swordTrapRangeValue = new RangeValue();

        [HideInInspector]
        public List<RangeValue> javelinTrapTrigger = new List<RangeValue>();
        [HideInInspector]
        public RangeValue theNextJavelinTrap = new RangeValue();
        [HideInInspector] 
        private int groundMustPass;
        private int totalJavelinInSubStage;
        private int currentJavelin;

        /// <summary>
        /// Stage number, starting at 1. It forms part of the asset path and is stepped back by one
        /// when the requested stage asset is missing.
        /// </summary>
        private int currentStageData = 1;

        private GameStateManager gameStateManager;
        private MiniVirtualRoad miniVirtualRoad;
        private JavelinTrigger javelinTrigger;

        // Variable for check
        private bool hasBoss = false;
        /// <summary>
        /// Guards the per-stage setup so that a second START or COMEOUTPORTAL does not reset
        /// progress; LoadStageData clears it.
        /// </summary>
        private bool gotStageData = false;

        public UnityEngine.Events.UnityEvent clearStageEvent;

        void Awake()
        {
            LoadStageData();
            CacheComponent();

            GameStateManager.gameStateChanged += GameStateCallback;
        }

        IEnumerator Start()
        {
            // In test mode, the stage's speedUp is applied as base speed one second after the
            // scene starts.
            if (GameplayConstructor.Instance.GameMode == GameMode.TEST)
            {
                yield return new WaitForSeconds(1.0f);
                gameStateManager.InvokeSpeedyEvent(stageData.speedUp, true);
            }
        }

        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        void LoadStageData()
        {
            // Xac dinh stage data nen load
            switch (GameplayConstructor.Instance.GameMode)
            {
                // If the requested stage asset is missing, the number drops by one and the
                // previous stage loads, so play past the last stage repeats that stage. With
                // stages 1 to 5, for example, a request for 6 loads 5, and the next SWITCHSTAGE
                // asks for 6 again. Only one step back is tried.
                case GameMode.NORMAL:
                    stageData = Resources.Load("Game Data/Offical Stage Data/Normal/Stage " + currentStageData) as StageData;

                    if (stageData == null)
                    {
                        currentStageData--;
                        stageData = Resources.Load("Game Data/Offical Stage Data/Normal/Stage " + currentStageData) as StageData;
                    }
                    break;
                case GameMode.HARD:
                    stageData = Resources.Load("Game Data/Offical Stage Data/Hard/Stage " + currentStageData) as StageData;

                    if (stageData == null)
                    {
                        currentStageData--;
                        stageData = Resources.Load("Game Data/Offical Stage Data/Hard/Stage " + currentStageData) as StageData;
                    }
                    break;

                // Trial and test modes have no fallback, and the lines below expect a loaded
                // asset.
                case GameMode.TRYCHARACTER:
                    stageData = Resources.Load("Game Data/Stage trial") as StageData;
                    break;

                case GameMode.TEST:
                    stageData = Resources.Load("Game Data/Testing Stage Data/Stage " + currentStageData + " Test") as StageData;
                    break;
            }

            // Resetting progress and flags here makes each newly loaded stage start from its first
            // sub-stage and set itself up again on the next START or COMEOUTPORTAL.
            currentSubStage = 0;
            numberOfGroundPassed = 0;

            hasBoss = false;
            gotStageData = false;

            numberOfBoss = stageData.listBossID.Count;
        }

        /// <summary>
        /// Sums the ground pieces of all sub-stages; for example, lengths 10, 15 and 20 give 45,
        /// and the progress bar is then given 46.
        /// </summary>
        void GetLengthStage()
        {
            totalGroundStage = 0;

            for (int i = 0; i < stageData.listSubStage.Count; i++)
            {
                totalGroundStage += stageData.listSubStage[i].lengthOfSubStage;
            }
        }

        /// <summary>
        /// Copies the current sub-stage's ground quota, spawn ranges and javelin triggers. The
        /// javelin index is reset only when the new sub-stage has triggers; otherwise it keeps its
        /// old value, which JavelinTrapChecker does not read while the count is zero.
        /// </summary>
        void GetSubStageData()
        {
            groundMustPass = stageData.listSubStage[currentSubStage].lengthOfSubStage;
            groundPassedInCurrentSubStage = 0;

            enemyRangeValue = stageData.listSubStage[currentSubStage].enemyRange;
            swordTrapRangeValue = stageData.listSubStage[currentSubStage].swordTrapRange;

            javelinTrapTrigger = stageData.listSubStage[currentSubStage].listJavelinTrigger;
            totalJavelinInSubStage = javelinTrapTrigger.Count;

            if (totalJavelinInSubStage > 0)
            {
                currentJavelin = 0;
            }
        }

        void GameStateCallback(GameState state)
        {
            switch(state)
            {
                case GameState.START:
                    if(!gotStageData)
                    {
                        GetLengthStage();
                        GetSubStageData();
                        miniVirtualRoad.DoMove(totalGroundStage + 1);
                        gotStageData = true;
                    }
                break;

                case GameState.SWITCHSTAGE:
                    // The stage just finished is saved as the high stage if it is higher, before
                    // the number advances: with HighStage 3 and stage 4 finished, HighStage
                    // becomes 4 and stage 5 loads.
                    if (currentStageData > BinaryDataManager.Instance.GameStatistics.HighStage)
                    {
                        BinaryDataManager.Instance.GameStatistics.HighStage = currentStageData;
                    }

                    currentStageData++;
                    LoadStageData();
                break;

                // Does the same setup as START and also applies the stage's speedUp as base speed,
                // for runs that enter through a portal.
                case GameState.COMEOUTPORTAL:
                    if (!gotStageData)
                    {
                        GetLengthStage();
                        GetSubStageData();
                        miniVirtualRoad.DoMove(totalGroundStage + 1);
                        gotStageData = true;
                        gameStateManager.InvokeSpeedyEvent(stageData.speedUp, true);
                    }
                 break;
            }            
        }

        /// <summary>
        /// GetComponent needs the GameStateManager on this same GameObject; the other two are
        /// searched for across the scene.
        /// </summary>
        void CacheComponent()
        {
            gameStateManager = GetComponent<GameStateManager>();
            javelinTrigger = FindObjectOfType(typeof(JavelinTrigger)) as JavelinTrigger;
            miniVirtualRoad = FindObjectOfType(typeof(MiniVirtualRoad)) as MiniVirtualRoad;
        }


        // Phat sinh lien quan hazards va enemy
        public void GroundPassed()
        {
            // The quota stops at zero, so after the last sub-stage every later call comes back to
            // the final branch, where hasBoss lets INVOKEBOSS fire only the first time. Example:
            // with sub-stage lengths 3 and 2, the third piece switches to the second sub-stage and
            // the fifth reaches the final branch.
            numberOfGroundPassed++;

            if (groundMustPass > 0)
            {
                groundMustPass --;
            }

            groundPassedInCurrentSubStage ++;

            JavelinTrapChecker();
               

           if (groundMustPass == 0)
           {
               // Cap nhat sub stage tiep theo
               if (currentSubStage < stageData.listSubStage.Count - 1)
               {
                    currentSubStage++;
               }
               else
               {
                   if(GameplayConstructor.Instance.GameMode == GameMode.TRYCHARACTER)
                   {
                       StartCoroutine(FinishTrialStage());
                       return;
                   }

                   // Resetting the javelin counters when the boss starts replays the last
                   // sub-stage's triggers from the first one during the boss fight.
                   if (!hasBoss)
                   {
                       //Invoke boss
                       gameStateManager.InvokeGameStateEvent(GameState.INVOKEBOSS);
                       hasBoss = true;
                       groundPassedInCurrentSubStage = 0;
                       currentJavelin = 0;
                   }
                   return;
               }

               // Get thong tin nhiem vu sub stage
               GetSubStageData();
            }
                        
        }

        /// <summary>
        /// Only the trigger at currentJavelin is checked, so triggers must be in ascending
        /// fromValue order, and each toValue is passed to TriggerJavelin. For example, triggers at
        /// 3 and 7 fire on the third and seventh piece of the sub-stage. Before the boss, the last
        /// trigger stays current and does not fire again because the count has already passed it.
        /// </summary>
        void JavelinTrapChecker()
        {
            if (totalJavelinInSubStage > 0)
            {
                if (groundPassedInCurrentSubStage == javelinTrapTrigger[currentJavelin].fromValue)
                {
                    StartCoroutine(javelinTrigger.TriggerJavelin(javelinTrapTrigger[currentJavelin].toValue));
                    if (currentJavelin < totalJavelinInSubStage - 1)
                    {
                        currentJavelin++;
                    }
                    else if (hasBoss)
                    {
                        // During the boss, firing the last trigger rewinds both counters so the
                        // javelin pattern loops.
                        //FIX bug neu qua het 5 javelin trap ma chua toi sub stage tiep theo
                        currentJavelin = 0;
                        groundPassedInCurrentSubStage = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Raises CLEARSTAGE. Only trial mode does anything after that, returning to the menu three
        /// seconds later through a name-based Invoke.
        /// </summary>
        void ClearStage()
        {
            gameStateManager.InvokeGameStateEvent(GameState.CLEARSTAGE);

            switch (GameplayConstructor.Instance.GameMode)
            {
                case GameMode.NORMAL:
                break;

                case GameMode.HARD:
                break;

                case GameMode.TRYCHARACTER:
                    Invoke("ReturnToMainMenu", 3.0f);
                break;

                case GameMode.TEST:
                break;
            }
            
        }

        /// <summary>
        /// Spawning is paused first. After 3 s, CLEARSTAGE and clearStageEvent fire; after 2 more
        /// seconds the screen fades in over one second, and then the scene at build index 1 loads,
        /// about six seconds in all.
        /// </summary>
        IEnumerator FinishTrialStage()
        {
            ComponentCacher.Instance.StuffGenerater.generatorPaused = true;

            yield return new WaitForSeconds(3.0f);

            gameStateManager.InvokeGameStateEvent(GameState.CLEARSTAGE);

            clearStageEvent.Invoke();

            yield return new WaitForSeconds(2.0f);

            gameStateManager.DoFadeInOnClearStage();

            yield return new WaitForSeconds(1.0f);

            ReturnToMainMenu();
        }

        void ReturnToMainMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        }
        

        /// <summary>
        /// Read-only, and it shows any step back that LoadStageData made after a missing asset.
        /// </summary>
        public int CurrentStageData
        {
            get { return this.currentStageData; }
        }
    }
}
