/*
 * Fills each ground section of a side-scrolling level with platforms, enemies, sword traps,
 * pickups and pet materials taken from pre-built pools, and reacts to game-state changes.
 * GenerateStuff is a coroutine that spreads its work over fixed-update steps. It resets the
 * section's budgets in GetGroundIndex, lays platforms left to right while drawing enemies and
 * traps onto each one, puts what is left of the budgets on the floor, and then starts the item and
 * material rolls. The steps pass their results through shared fields (hgPosition, hgKind, the
 * borders and the budgets), so they must run in this order. Pool entries count as free while their
 * GameObject is inactive, and activating one takes it from the pool. GameStateCallback sets
 * generatorPaused, starts the boss summon, and lays the road between stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Gameplay
{
    public class StuffGenerator : MonoBehaviour
    {
        /// <summary>
        /// The payload is a label; Start raises it with "High Ground", "Sword Trap" and "Enemy".
        /// </summary>
        public delegate void DoneGenerateClone(string clone);

        /// <summary>
        /// Static, so subscribers attach to the class rather than to a particular generator
        /// instance.
        /// </summary>
        public static event DoneGenerateClone doneGenerateClone;

        /// <summary>
        /// Pools of pre-made clones; a clone is free for reuse while its GameObject is inactive.
        /// </summary>
        [Header("Clone Storer")] public CloneStore highGround1Store;

        public CloneStore highGround2Store;

        public CloneStore highGround3Store;

        public CloneStore swordTrapStore;

        public CloneStore enemy1Store;

        public CloneStore enemy2Store;

        public CloneStore enemy3Store;

        public CloneStore enemy4Store;

        public CloneStore enemy5Store;

        /// <summary>
        /// Height range used only by type-1 platforms; types 2 and 3 draw their height from -1.5 to
        /// 2 instead.
        /// </summary>
        [SerializeField] [Header("HighGround Prefabs")]
        private float minHeight;

        [SerializeField] private float maxHeight;

        /// <summary>
        /// Full platform widths; placement uses half of each to find the platform's right edge and
        /// to space enemies across it.
        /// </summary>
        public float hGround1Width;

        public float hGround2Width;

        public float hGround3Width;

        /// <summary>
        /// Starts empty; GenerateFxCoinEffect reuses its inactive entries.
        /// </summary>
        private readonly List<Transform> poolGoldEffect = new List<Transform>();

        /// <summary>
        /// Awake replaces each of these prefab references with a scene instance, which is then
        /// moved and toggled instead of being created again.
        /// </summary>
        [Header("Gameplay Items", order = 1)] public Transform pfDualGoldItem;

        public Transform pfPlusHealthItem;

        public Transform pfStaminaItem;

        public Transform pfMagnetItem;

        public Transform pfPackGoldItem;

        /// <summary>
        /// Like the gameplay items, these become single scene instances in Awake, so at most one of
        /// each kind is active at a time.
        /// </summary>
        [Header("Pet Materials", order = 1)] public Transform pfHeadstoneMaterial;

        public Transform pfDogBoneMaterial;

        public Transform pfHotDogMaterial;

        public Transform pfFireTailMaterial;

        public Transform pfIceStoneMaterial;

        /// <summary>
        /// Enemies are added here when they are activated; RemoveAliveEnemy takes them out.
        /// </summary>
        [HideInInspector] [Space(10)] [Header("Enemy Prefabs", order = 1)]
        public List<Transform> aliveEnemy;

        /// <summary>
        /// Indexed by boss ID minus one in InvokeBoss.
        /// </summary>
        [Space(10)] public List<GameObject> listBoss;
        /// <summary>
        /// Placed and shown by GenerateRoadOnSwitchingStage after the last boss explodes.
        /// </summary>
        [Space(10)] [Header("Item Prefabs", order = 1)] public Transform entrance;

        public Transform exitGate;

        /// <summary>
        /// Detached from this object in Awake so they can be placed anywhere in world space.
        /// </summary>
        [Space(10)] [Header("Boss Effect", order = 1)] public ParticleSystem bossExplosionEffect;

        public Transform bossClearEffect;

        /// <summary>
        /// Width of one ground section; its borders are the centre plus or minus 9.5.
        /// </summary>
        private readonly float groundWidth = 19f;
        /// <summary>
        /// Upper limit on platforms per section, counted by highGroundGenerated.
        /// </summary>
        private readonly int maxHighGround = 5;
        /// <summary>
        /// Position of the last placed platform's centre; enemy, trap, item and material placement
        /// all read it.
        /// </summary>
        private Vector3 hgPosition = Vector3.zero;
        /// <summary>
        /// Set by START and cleared by LOSE; the stage-switch road waits on it.
        /// </summary>
        private bool isPlayerAlive;

        /// <summary>
        /// Checked by GenerateStuff only at its start; a pause set later does not stop a section
        /// that is already being filled.
        /// </summary>
        public bool generatorPaused;
        /// <summary>
        /// Centre x of the section being filled; floor enemies and traps are spaced from it.
        /// </summary>
        private float groundPosisionX;
        private GoldGenerator goldGenerator;
        /// <summary>
        /// Platform type (1 to 3) last rolled; it picks the routine that places enemies on that
        /// platform.
        /// </summary>
        private int hgKind;
        /// <summary>
        /// Height of the last platform. It is reset to 5 for each section, and each new platform is
        /// pushed at least 1 away from it.
        /// </summary>
        private float heighHighGround;
        private int highGroundGenerated;
        /// <summary>
        /// leftBorder is where the next platform may start; rightBorder is the right edge of the
        /// last placed platform and decides when the section is full.
        /// </summary>
        private float leftBorder;
        /// <summary>
        /// Enemies still to place in this section; each platform draws from it and the floor takes
        /// the remainder.
        /// </summary>
        private int nEnemyOnAGround;
        private int nEnemyOnAHighGround;
        /// <summary>
        /// Sword traps still to place in this section, handled in the same way as the enemy budget.
        /// </summary>
        private int nSwordTrapOnAGround;
        private int nSwordTrapOnAHighGround;
        private Transform playerTrans;


        /// <summary>
        /// Result slots written by the Pop methods and read right after by the placement code.
        /// </summary>
        private Transform poppedEnemy;
        private Transform poppedSwordTrap;
        private float rightBorder;
        private StageManager stageManager;
        /// <summary>
        /// Each counter rises when this class spawns that material.
        /// </summary>
        public int collectedHeadstone;
        public int collectedDogBone;
        public int collectedHotDog;
        public int collectedFireTail;
        public int collectedIceStone;

        /// <summary>
        /// Creates the item instances and subscribes to game-state changes, which OnDestroy undoes.
        /// </summary>
        private void Awake()
        {
            goldGenerator = GetComponent<GoldGenerator>();
            GenerateGameplayItem();
            GameStateManager.gameStateChanged += GameStateCallback;
            // Unparented so that moving this object does not drag the boss effects along.
            bossClearEffect.parent = null;
            bossExplosionEffect.transform.parent = null;
        }

        /// <summary>
        /// Polls once per second until a PlayerMovement is found. The check comes after the wait,
        /// so the clone event is raised at least once, including on the poll that finds the player.
        /// </summary>
        private IEnumerator Start()
        {
            stageManager = ComponentCacher.Instance.StageManager;
            while (playerTrans == null)
            {
                yield return new WaitForSeconds(1f);
                PlayerMovement player = FindObjectOfType<PlayerMovement>();
                if (player != null)
                    playerTrans = player.trans;
                // The event is raised only when it has subscribers.
                if (doneGenerateClone != null)
                {
                    doneGenerateClone("High Ground");
                    doneGenerateClone("Sword Trap");
                    doneGenerateClone("Enemy");
                }
            }
        }

        /// <summary>
        /// Lets other components raise the static event through this instance.
        /// </summary>
        public void InvokeDoneGenerateClone(string clone)
        {
            doneGenerateClone(clone);
        }

        /// <summary>
        /// Removes the static subscription so the event holds no reference to this destroyed
        /// object.
        /// </summary>
        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        /// <summary>
        /// Each field is overwritten with its own instance; callers afterwards work with these
        /// instances, not the prefabs.
        /// </summary>
        private void GenerateGameplayItem()
        {
            pfDualGoldItem = Instantiate(pfDualGoldItem);
            pfMagnetItem = Instantiate(pfMagnetItem);
            pfPlusHealthItem = Instantiate(pfPlusHealthItem);
            pfStaminaItem = Instantiate(pfStaminaItem);
            pfPackGoldItem = Instantiate(pfPackGoldItem);
            pfHeadstoneMaterial = Instantiate(pfHeadstoneMaterial);
            pfDogBoneMaterial = Instantiate(pfDogBoneMaterial);
            pfHotDogMaterial = Instantiate(pfHotDogMaterial);
            pfIceStoneMaterial = Instantiate(pfIceStoneMaterial);
            pfFireTailMaterial = Instantiate(pfFireTailMaterial);
        }

        /// <summary>
        /// Fills the section centred on xPosition, one kind of object per fixed-update step.
        /// </summary>
        public IEnumerator GenerateStuff(float xPosition)
        {
            yield return new WaitForFixedUpdate();
            if (generatorPaused)
                yield break;
            // StageManager is told about each section that is actually filled; a paused call
            // returns before this point.
            stageManager.GroundPassed();
            groundPosisionX = xPosition;
            leftBorder = xPosition - groundWidth / 2;
            GetGroundIndex();
            // Nothing between the two checks yields, so this catches a pause set during
            // GroundPassed or the budget reset.
            if (generatorPaused)
                yield break;
            // Adds platforms while fewer than 5 exist and the last right edge is left of centre
            // plus 2.5 (9.5 minus 7). For example, a section at x 100 stops once a platform's edge
            // reaches 102.5.
            while (highGroundGenerated < maxHighGround && rightBorder < xPosition + groundWidth / 2 - 7.0f)
            {
                yield return new WaitForFixedUpdate();
                // An exception while placing a platform ends the whole coroutine, so that section
                // gets no floor enemies, traps, items or materials.
                try
                {
                    SelectRandomHighGround();
                }
                catch
                {
                    yield break;
                }
                yield return new WaitForFixedUpdate();
                SelectRandomEnemyOnHighGround();
                yield return new WaitForFixedUpdate();
                SelectSwordTrapOnHighGround();
            }
            yield return new WaitForFixedUpdate();
            SelectRandomEnemyOnGround();
            yield return new WaitForFixedUpdate();
            SelectSwordTrapOnGround();
            yield return new WaitForFixedUpdate();
            // Items and materials run as separate coroutines, so this method finishes without
            // waiting for them.
            StartCoroutine(SelectGameplayItem());
            yield return new WaitForFixedUpdate();
            StartCoroutine(GeneratePetMaterial());
        }

        /// <summary>
        /// Same platform, enemy and trap layout as GenerateStuff, but without the pause checks, the
        /// GroundPassed call, the exception guard, or the item and material rolls.
        /// </summary>
        public IEnumerator FirstGenerateStuff(float xPosition)
        {
            groundPosisionX = xPosition;
            leftBorder = xPosition - groundWidth / 2;
            GetGroundIndex();
            while (highGroundGenerated < maxHighGround && rightBorder < xPosition + groundWidth / 2 - 7.0f)
            {
                yield return new WaitForFixedUpdate();
                SelectRandomHighGround();
                yield return new WaitForFixedUpdate();
                SelectRandomEnemyOnHighGround();
                yield return new WaitForFixedUpdate();
                SelectSwordTrapOnHighGround();
            }
            yield return new WaitForFixedUpdate();
            SelectRandomEnemyOnGround();
            yield return new WaitForFixedUpdate();
            SelectSwordTrapOnGround();
        }

        /// <summary>
        /// The Contains test avoids the list scan's effect on absent items; the call does nothing
        /// when trans is not tracked.
        /// </summary>
        public void RemoveAliveEnemy(Transform trans)
        {
            if (aliveEnemy.Contains(trans)) aliveEnemy.Remove(trans);
        }

        /// <summary>
        /// Uses the first inactive effect, sets it 0.5 up and right of the player and shows it.
        /// When every entry is active, nothing is shown.
        /// </summary>
        public void GenerateFxCoinEffect()
        {
            for (var i = 0; i < poolGoldEffect.Count; i++)
            {
                if (poolGoldEffect[i].gameObject.activeSelf == false)
                {
                    poolGoldEffect[i].position = new Vector3(playerTrans.position.x + 0.5f,
                        playerTrans.position.y + 0.5f, 0);
                    poolGoldEffect[i].gameObject.SetActive(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the detached particle system and replays it at the given point.
        /// </summary>
        public void DoBossExploseEffect(Vector3 position)
        {
            bossExplosionEffect.transform.position = position;
            bossExplosionEffect.Play();
        }

        public void DoBossClearEffect(Vector3 position)
        {
            bossClearEffect.position = position;
            bossClearEffect.gameObject.SetActive(true);
        }

        /// <summary>
        /// Per-section reset. The right border starts at the left border, and the height of 5 lets
        /// the first platform keep its rolled height unless that roll lands within 1 of 5.
        /// </summary>
        private void GetGroundIndex()
        {
            highGroundGenerated = 0;
            rightBorder = leftBorder;
            heighHighGround = 5f;
            // The int Random.Range excludes its upper bound, so a range of 2 to 5 gives 2, 3 or 4
            // enemies.
            nEnemyOnAGround =
                Random.Range(stageManager.enemyRangeValue.fromValue, stageManager.enemyRangeValue.toValue);
            nSwordTrapOnAGround = Random.Range(stageManager.swordTrapRangeValue.fromValue,
                stageManager.swordTrapRangeValue.toValue);
        }

        private void SelectRandomHighGround()
        {
            // The int Random.Range excludes its upper bound, so this rolls 1, 2 or 3.
            hgKind = Random.Range(1, 4);
            switch (hgKind)
            {
                case 1:
                    for (var i = 0; i < highGround1Store.listCloneTransform.Count; i++)
                        if (!highGround1Store.listCloneTransform[i].gameObject.activeSelf)
                        {
                            // The x lies between half a width and 10 past the left border, so the
                            // new platform's left edge never falls behind the previous platform's
                            // centre.
                            hgPosition = new Vector3(Random.Range(leftBorder + hGround1Width / 2,
                                    leftBorder + 10f), Random.Range(minHeight, maxHeight),
                                0);
                            // When the new height is within 1 of the last one, it moves a full
                            // step of 1 away, turning back at the -1.5 and 2 limits. Example: last
                            // 1.5, rolled 2.0; 2.5 is above 2, so it becomes 0.5.
                            if (Mathf.Abs(hgPosition.y - heighHighGround) < 1f)
                            {
                                if (heighHighGround < hgPosition.y)
                                {
                                    if (heighHighGround + 1f > 2f)
                                        hgPosition.y = heighHighGround - 1f;
                                    else
                                        hgPosition.y = heighHighGround + 1f;
                                }

                                // This test also sees any height set by the branch above. In the
                                // example above, 0.5 gets 1.5 minus 1 again, which gives the same
                                // value.
                                if (heighHighGround > hgPosition.y)
                                {
                                    if (heighHighGround - 1f < -1.5f)
                                        hgPosition.y = heighHighGround + 1f;
                                    else
                                        hgPosition.y = heighHighGround - 1f;
                                }
                            }

                            // The platform is placed before the borders move, and the next
                            // iteration starts from its centre.
                            highGround1Store.listCloneTransform[i].position = hgPosition;
                            highGround1Store.listCloneTransform[i].gameObject.SetActive(true);
                            highGroundGenerated++;
                            heighHighGround = hgPosition.y;
                            // Example: width 4, placed at x -3, so the next start is -3 and the
                            // right edge is -1.
                            leftBorder = hgPosition.x;
                            rightBorder = hgPosition.x + hGround1Width / 2;
                            break;
                        }

                    break;
                case 2:
                    for (var i = 0; i < highGround2Store.listCloneTransform.Count; i++)
                        if (!highGround2Store.listCloneTransform[i].gameObject.activeSelf)
                        {
                            // Types 2 and 3 roll height only in the same -1.5 to 2 band that the
                            // spacing rule clamps to.
                            hgPosition = new Vector3(
                                Random.Range(leftBorder + hGround2Width / 2, leftBorder + 10f), Random.Range(-1.5f,
                                    2f), 0);
                            if (Mathf.Abs(hgPosition.y - heighHighGround) < 1f)
                            {
                                if (heighHighGround < hgPosition.y)
                                {
                                    if (heighHighGround + 1f > 2f)
                                        hgPosition.y = heighHighGround - 1f;
                                    else
                                        hgPosition.y = heighHighGround + 1f;
                                }

                                if (heighHighGround > hgPosition.y)
                                {
                                    if (heighHighGround - 1f < -1.5f)
                                        hgPosition.y = heighHighGround + 1f;
                                    else
                                        hgPosition.y = heighHighGround - 1f;
                                }
                            }

                            highGround2Store.listCloneTransform[i].position = hgPosition;
                            highGround2Store.listCloneTransform[i].gameObject.SetActive(true);
                            highGroundGenerated++;
                            heighHighGround = hgPosition.y;
                            leftBorder = hgPosition.x;
                            rightBorder = hgPosition.x + hGround2Width / 2;
                            break;
                        }

                    break;
                case 3:
                    for (var i = 0; i < highGround3Store.listCloneTransform.Count; i++)
                        if (!highGround3Store.listCloneTransform[i].gameObject.activeSelf)
                        {
                            hgPosition = new Vector3(Random.Range(leftBorder + hGround3Width / 2,
                                    leftBorder + 10f), Random.Range(-1.5f, 2f),
                                0);
                            if (Mathf.Abs(hgPosition.y - heighHighGround) < 1f)
                            {
                                if (heighHighGround < hgPosition.y)
                                {
                                    if (heighHighGround + 1f > 2f)
                                        hgPosition.y = heighHighGround - 1f;
                                    else
                                        hgPosition.y = heighHighGround + 1f;
                                }

                                if (heighHighGround > hgPosition.y)
                                {
                                    if (heighHighGround - 1f < -1.5f)
                                        hgPosition.y = heighHighGround + 1f;
                                    else
                                        hgPosition.y = heighHighGround - 1f;
                                }
                            }

                            highGround3Store.listCloneTransform[i].position = hgPosition;
                            highGround3Store.listCloneTransform[i].gameObject.SetActive(true);
                            highGroundGenerated++;
                            heighHighGround = hgPosition.y;
                            leftBorder = hgPosition.x;
                            rightBorder = hgPosition.x + hGround3Width / 2;
                            break;
                        }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the hgKind rolled in the same loop pass, so this must follow
        /// SelectRandomHighGround.
        /// </summary>
        private void SelectRandomEnemyOnHighGround()
        {
            switch (hgKind)
            {
                case 1:
                    SelectEnemyOnHighGround1();
                    break;
                case 2:
                    SelectEnemyOnHighGround2();
                    break;
                case 3:
                    SelectEnemyOnHighGround3();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Type-1 platforms hold at most one enemy, near their centre.
        /// </summary>
        private void SelectEnemyOnHighGround1()
        {
            if (nEnemyOnAGround == 0)
                return;
            // Rolls 0 or 1 and caps the result at the remaining budget before spending it.
            nEnemyOnAHighGround = Random.Range(0, 2);
            if (nEnemyOnAHighGround > nEnemyOnAGround) nEnemyOnAHighGround = nEnemyOnAGround;
            nEnemyOnAGround -= nEnemyOnAHighGround;
            for (var i = 0; i < nEnemyOnAHighGround; i++)
            {
                // Weighted pick: a roll from 1 to 100 walks the running sum of enemyRate. With
                // rates 50, 30 and 20, a roll of 65 passes 50 and stops at 80, giving the second
                // entry. If the rates sum below the roll, no enemy is placed and the budget stays
                // spent.
                var randNumber = Random.Range(1, 101);
                var tempRate = 0;
                for (var j = 0;
                    j < stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy.Count;
                    j++)
                {
                    tempRate += stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyRate;
                    if (randNumber <= tempRate)
                    {
                        switch (stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyID)
                        {
                            case 1:
                                PopEnemy1FromPool();
                                break;
                            case 2:
                                PopEnemy2FromPool();
                                break;
                            case 3:
                                PopEnemy3FromPool();
                                break;
                            case 4:
                                PopEnemy4FromPool();
                                break;
                            case 5:
                                PopEnemy5FromPool();
                                break;
                            default:
                                break;
                        }

                        // Placed on the platform's height, jittered by up to half a unit around
                        // its centre.
                        poppedEnemy.position = new Vector3(hgPosition.x + Random.Range(-0.5f, 0.5f),
                            hgPosition.y, 0);
                        poppedEnemy.gameObject.SetActive(true);
                        aliveEnemy.Add(poppedEnemy);
                        break;
                    }
                }
            }
        }

        private void SelectEnemyOnHighGround2()
        {
            if (nEnemyOnAGround == 0)
                return;
            // Up to two enemies, spread evenly across the platform width.
            nEnemyOnAHighGround = Random.Range(0, 3);
            if (nEnemyOnAHighGround > nEnemyOnAGround) nEnemyOnAHighGround = nEnemyOnAGround;
            nEnemyOnAGround -= nEnemyOnAHighGround;
            for (var i = 0; i < nEnemyOnAHighGround; i++)
            {
                var randNumber = Random.Range(1, 101);
                var tempRate = 0;
                for (var j = 0;
                    j < stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy.Count;
                    j++)
                {
                    tempRate += stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyRate;
                    if (randNumber <= tempRate)
                    {
                        switch (stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j]
                            .enemyID)
                        {
                            case 1:
                                PopEnemy1FromPool();
                                break;
                            case 2:
                                PopEnemy2FromPool();
                                break;
                            case 3:
                                PopEnemy3FromPool();
                                break;
                            case 4:
                                PopEnemy4FromPool();
                                break;
                            case 5:
                                PopEnemy5FromPool();
                                break;
                            default:
                                break;
                        }

                        // Spaced at width/(n+1) steps from the left edge. For width 6 and 2
                        // enemies, that is centre -1 and centre +1, plus jitter.
                        poppedEnemy.position =
                            new Vector3(
                                hgPosition.x - hGround2Width / 2 + hGround2Width / (nEnemyOnAHighGround + 1) * (i + 1) +
                                Random.Range(-0.5f, 0.5f), hgPosition.y, 0);
                        poppedEnemy.gameObject.SetActive(true);
                        aliveEnemy.Add(poppedEnemy);
                        break;
                    }
                }
            }
        }

        private void SelectEnemyOnHighGround3()
        {
            if (nEnemyOnAGround == 0)
                return;
            // Up to three enemies, spread with the same formula as on type-2 platforms.
            nEnemyOnAHighGround = Random.Range(0, 4);
            if (nEnemyOnAHighGround > nEnemyOnAGround) nEnemyOnAHighGround = nEnemyOnAGround;
            nEnemyOnAGround -= nEnemyOnAHighGround;
            for (var i = 0; i < nEnemyOnAHighGround; i++)
            {
                var randNumber = Random.Range(1, 101);
                var tempRate = 0;
                for (var j = 0;
                    j < stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy.Count;
                    j++)
                {
                    tempRate += stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyRate;
                    if (randNumber <= tempRate)
                    {
                        switch (stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j]
                            .enemyID)
                        {
                            case 1:
                                PopEnemy1FromPool();
                                break;
                            case 2:
                                PopEnemy2FromPool();
                                break;
                            case 3:
                                PopEnemy3FromPool();
                                break;
                            case 4:
                                PopEnemy4FromPool();
                                break;
                            case 5:
                                PopEnemy5FromPool();
                                break;
                            default:
                                break;
                        }

                        poppedEnemy.position =
                            new Vector3(
                                hgPosition.x - hGround3Width / 2 + hGround3Width / (nEnemyOnAHighGround + 1) * (i + 1) +
                                Random.Range(-0.5f, 0.5f), hgPosition.y, 0);
                        poppedEnemy.gameObject.SetActive(true);
                        aliveEnemy.Add(poppedEnemy);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Places at most one trap per platform, drawn from the section's trap budget.
        /// </summary>
        private void SelectSwordTrapOnHighGround()
        {
            if (nSwordTrapOnAGround == 0)
                return;
            // Rolls 0 or 1; only a 1 spends budget and places a trap.
            nSwordTrapOnAHighGround = Random.Range(0, 2);
            if (nSwordTrapOnAHighGround > 0)
            {
                nSwordTrapOnAGround -= nSwordTrapOnAHighGround;
                PopSwordTrapFromPool();
                poppedSwordTrap.position = new Vector3(hgPosition.x + Random.Range(-1f, 1f), hgPosition.y - 0.1f, 0);
                // Flipped vertically and set 0.1 below the platform's height.
                poppedSwordTrap.localScale = new Vector3(1, -1, 1);
                poppedSwordTrap.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Places the enemy budget left over after the platforms, with the same weighted pick.
        /// </summary>
        private void SelectRandomEnemyOnGround()
        {
            for (var i = 0; i < nEnemyOnAGround; i++)
            {
                var randNumber = Random.Range(1, 101);
                var tempRate = 0;
                for (var j = 0;
                    j < stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy.Count;
                    j++)
                {
                    tempRate += stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyRate;
                    if (randNumber <= tempRate)
                    {
                        switch (stageManager.stageData.listSubStage[stageManager.currentSubStage].enemy[j].enemyID)
                        {
                            case 1:
                                PopEnemy1FromPool();
                                break;
                            case 2:
                                PopEnemy2FromPool();
                                break;
                            case 3:
                                PopEnemy3FromPool();
                                break;
                            case 4:
                                PopEnemy4FromPool();
                                break;
                            case 5:
                                PopEnemy5FromPool();
                                break;
                            default:
                                break;
                        }

                        // 15/(n+1) is integer division. With 3 enemies the step is 3, giving
                        // centre offsets of -4.5, -1.5 and 1.5 before a jitter of up to ±1.
                        poppedEnemy.position = new Vector3(
                            groundPosisionX - 7.5f + 15 / (nEnemyOnAGround + 1) * (i + 1) +
                            Random.Range(-1f, 1f),
                            -2.74f, 0);
                        poppedEnemy.gameObject.SetActive(true);
                        aliveEnemy.Add(poppedEnemy);
                        break;
                    }
                }
            }
        }

        private void SelectSwordTrapOnGround()
        {
            // Places the whole remaining trap budget on the floor. With 3 traps the integer step
            // is 3, so the offsets are -1.5, 1.5 and 4.5.
            for (var i = 0; i < nSwordTrapOnAGround; i++)
            {
                PopSwordTrapFromPool();
                // Spaced like the ground enemies, one step further on, so the last trap stays at
                // most 7.5 past the centre, on the section's own ground.
                poppedSwordTrap.position = new Vector3(
                    groundPosisionX - 7.5f + 15 / (nSwordTrapOnAGround + 1) * (i + 2) +
                    Random.Range(-0.5f, 0.5f), -2.9f, 0);
                // Resets the flip that high-ground placement may have left on a reused trap.
                poppedSwordTrap.localScale = Vector3.one;
                poppedSwordTrap.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Each Pop method scans its pool in order and stores the first inactive clone in
        /// poppedEnemy without activating it; the caller positions and activates it.
        /// </summary>
        private void PopEnemy1FromPool()
        {
            for (var i = 0; i < enemy1Store.listCloneTransform.Count; i++)
                if (!enemy1Store.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedEnemy = enemy1Store.listCloneTransform[i];
                    break;
                }
        }

        private void PopEnemy2FromPool()
        {
            for (var i = 0; i < enemy2Store.listCloneTransform.Count; i++)
                if (!enemy2Store.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedEnemy = enemy2Store.listCloneTransform[i];
                    break;
                }
        }

        private void PopEnemy3FromPool()
        {
            for (var i = 0; i < enemy3Store.listCloneTransform.Count; i++)
                if (!enemy3Store.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedEnemy = enemy3Store.listCloneTransform[i];
                    break;
                }
        }

        private void PopEnemy4FromPool()
        {
            for (var i = 0; i < enemy4Store.listCloneTransform.Count; i++)
                if (!enemy4Store.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedEnemy = enemy4Store.listCloneTransform[i];
                    break;
                }
        }

        private void PopEnemy5FromPool()
        {
            for (var i = 0; i < enemy5Store.listCloneTransform.Count; i++)
                if (!enemy5Store.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedEnemy = enemy5Store.listCloneTransform[i];
                    break;
                }
        }

        /// <summary>
        /// Starts from null, so after the scan the field holds either a free trap or null.
        /// </summary>
        private void PopSwordTrapFromPool()
        {
            poppedSwordTrap = null;
            for (var i = 0; i < swordTrapStore.listCloneTransform.Count; i++)
                if (!swordTrapStore.listCloneTransform[i].gameObject.activeSelf)
                {
                    poppedSwordTrap = swordTrapStore.listCloneTransform[i];
                    break;
                }
        }

        /// <summary>
        /// Maps game states to the pause flag, the alive flag and the boss and stage-switch
        /// coroutines.
        /// </summary>
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    generatorPaused = false;
                    isPlayerAlive = true;
                    break;
                case GameState.FINISHBOSS:
                    generatorPaused = true;
                    break;
                // Each explosion counts down the remaining bosses; the road is laid only when the
                // count reaches exactly 0.
                case GameState.BOSSEXPLOSE:
                    stageManager.numberOfBoss--;
                    if (stageManager.numberOfBoss == 0)
                    {
                        generatorPaused = true;
                        StartCoroutine(GenerateRoadOnSwitchingStage());
                    }

                    break;
                // Clearing isPlayerAlive holds the stage-switch road at its WaitUntil until START
                // sets it again.
                case GameState.LOSE:
                    generatorPaused = true;
                    isPlayerAlive = false;
                    break;
                case GameState.INVOKEBOSS:
                    generatorPaused = true;
                    StartCoroutine(InvokeBoss());
                    break;
                case GameState.RESUME:
                    generatorPaused = false;
                    break;
                case GameState.COMEOUTPORTAL:
                    generatorPaused = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true while generation runs, the opposite of generatorPaused.
        /// </summary>
        public bool GeneratedPaused()
        {
            return !generatorPaused;
        }

        /// <summary>
        /// Waits for a living player, then puts the entrance 40 units ahead of the camera and the
        /// exit 70 past it. Gold is generated from 15 past the entrance.
        /// </summary>
        private IEnumerator GenerateRoadOnSwitchingStage()
        {
            yield return new WaitUntil(() => isPlayerAlive);
            entrance.position = new Vector3(Camera.main.transform.position.x + 40f, -2f, 0);
            entrance.gameObject.SetActive(true);
            yield return new WaitForFixedUpdate();
            exitGate.position = new Vector3(entrance.position.x + 70f, -2f, 0);
            exitGate.gameObject.SetActive(true);
            yield return new WaitForFixedUpdate();
            // Checked again before the gold, so a LOSE between the steps delays the gold until
            // START.
            yield return new WaitUntil(() => isPlayerAlive);
            StartCoroutine(
                goldGenerator.GenerateGoldSwitchingScene(new Vector3(entrance.position.x + 15f, 0, 0)));
        }

        /// <summary>
        /// After 3 seconds, activates each boss listed for the stage. IDs are 1-based, so ID 1
        /// activates listBoss[0].
        /// </summary>
        private IEnumerator InvokeBoss()
        {
            yield return new WaitForSeconds(3f);
            for (var i = 0; i < stageManager.stageData.listBossID.Count; i++)
                listBoss[stageManager.stageData.listBossID[i] - 1].SetActive(true);
        }

        /// <summary>
        /// Gold has its own roll. After it, the items form a chain: dual gold, magnet, health,
        /// stamina and pack gold. Each link is tried only when the one before fails or its instance
        /// is already active, so a section gets at most one of them.
        /// </summary>
        private IEnumerator SelectGameplayItem()
        {
            // Rates act as percentages against a 1 to 100 roll. A rate of 25 passes on rolls 1 to
            // 25; a rate of 0 never passes.
            var randNumber = Random.Range(1, 101);
            if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage].goldRate)
                StartCoroutine(goldGenerator.GenerateGoldGameplayItem(new Vector3(hgPosition.x,
                    Random.Range(-1.5f, 2f), 0)));
            yield return new WaitForFixedUpdate();

            randNumber = Random.Range(1, 101);
            if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage].dualGoldRate &&
                !pfDualGoldItem.gameObject.activeSelf)
            {
                pfDualGoldItem.position = new Vector3(hgPosition.x, Random.Range(-1.5f, 2f), 0);
                pfDualGoldItem.gameObject.SetActive(true);
            }
            else
            {
                yield return new WaitForFixedUpdate();

                randNumber = Random.Range(1, 101);
                if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage].magnetRate &&
                    !pfMagnetItem.gameObject.activeSelf)
                {
                    pfMagnetItem.position = new Vector3(hgPosition.x, Random.Range(-1.5f, 2f),
                        0);
                    pfMagnetItem.gameObject.SetActive(true);
                }
                else
                {
                    yield return new WaitForFixedUpdate();

                    randNumber = Random.Range(1, 101);
                    if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage].plusHealthRate &&
                        !pfPlusHealthItem.gameObject.activeSelf)
                    {
                        pfPlusHealthItem.position =
                            new Vector3(hgPosition.x, Random.Range(-1.5f, 2f), 0);
                        pfPlusHealthItem.gameObject.SetActive(true);
                    }
                    else
                    {
                        yield return new WaitForFixedUpdate();

                        randNumber = Random.Range(1, 101);
                        if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage].staminaRate &&
                            !pfStaminaItem.gameObject.activeSelf)
                        {
                            pfStaminaItem.position =
                                new Vector3(hgPosition.x, Random.Range(-1.5f, 2f), 0);
                            pfStaminaItem.gameObject.SetActive(true);
                        }
                        else
                        {
                            yield return new WaitForFixedUpdate();

                            randNumber = Random.Range(1, 101);
                            if (randNumber <= stageManager.stageData.listSubStage[stageManager.currentSubStage]
                                    .packGoldRate && !pfPackGoldItem.gameObject.activeSelf)
                            {
                                // All items use the last platform's x; pack gold sits at height 0,
                                // while the others get a random height from -1.5 to 2.
                                pfPackGoldItem.position = new Vector3(hgPosition.x,
                                    0, 0);
                                pfPackGoldItem.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After a one-second delay, spawns at most one pet material for the section.
        /// </summary>
        private IEnumerator GeneratePetMaterial()
        {
            yield return new WaitForSeconds(1f);
            var materialRate = Random.Range(1, 101);
            // One roll picks the material in bands of 20 (1-20 headstone, 21-40 dog bone, 41-60
            // hot dog, 61-80 fire tail, 81-100 ice stone). A second roll is tested against that
            // material's rate, so a rate of 50 gives 20% times 50%, or 10%.
            var selectPointer = Random.Range(1, 101);
            if (selectPointer <= 20)
            {
                if (materialRate <= stageManager.stageData.listSubStage[stageManager.currentSubStage].headStoneRate &&
                    !pfHeadstoneMaterial.gameObject.activeSelf)
                {
                    pfHeadstoneMaterial.position = new Vector3(hgPosition.x,
                        0, 0);
                    pfHeadstoneMaterial.gameObject.SetActive(true);
                    // Counted when it is spawned here, and skipped when its single instance is
                    // already active.
                    collectedHeadstone++;
                }
            }
            else if (selectPointer <= 40)
            {
                if (materialRate <= stageManager.stageData.listSubStage[stageManager.currentSubStage].dogBoneRate &&
                    !pfDogBoneMaterial.gameObject.activeSelf)
                {
                    pfDogBoneMaterial.position = new Vector3(hgPosition.x,
                        0, 0);
                    pfDogBoneMaterial.gameObject.SetActive(true);
                    collectedDogBone++;
                }
            }
            else if (selectPointer <= 60)
            {
                if (materialRate <= stageManager.stageData.listSubStage[stageManager.currentSubStage].hotdogRate &&
                    !pfHotDogMaterial.gameObject.activeSelf)
                {
                    pfHotDogMaterial.position = new Vector3(hgPosition.x,
                        0, 0);
                    pfHotDogMaterial.gameObject.SetActive(true);
                    collectedHotDog++;
                }
            }
            else if (selectPointer <= 80)
            {
                if (materialRate <= stageManager.stageData.listSubStage[stageManager.currentSubStage].fireTailRate &&
                    !pfFireTailMaterial.gameObject.activeSelf)
                {
                    pfFireTailMaterial.position = new Vector3(hgPosition.x,
                        0, 0);
                    pfFireTailMaterial.gameObject.SetActive(true);
                    collectedFireTail++;
                }
            }
            else if (selectPointer <= 100)
            {
                if (materialRate <= stageManager.stageData.listSubStage[stageManager.currentSubStage].iceStoneRate &&
                    !pfIceStoneMaterial.gameObject.activeSelf)
                {
                    pfIceStoneMaterial.position = new Vector3(hgPosition.x,
                        0, 0);
                    pfIceStoneMaterial.gameObject.SetActive(true);
                    collectedIceStone++;
                }
            }
        }
    }
}
