/*
 * Builds object pools once at start-up: in Awake it marks itself to survive scene loads and fills
 * CloneStore lists with instances of high-ground, enemy, sword-trap, gold, gold-effect and javelin
 * prefabs. Most pools are filled only when their list is empty, and the two gold pools are topped
 * up to a fixed size, so stores that already hold transforms are reused rather than refilled.
 * After filling, each instance is told to survive scene loads through a component on it.
 * OnApplicationQuit empties every list so the next start sees empty stores and builds them again.
 */
using UnityEngine;
using Gameplay;

public class ScriptablePoolCreater : MonoBehaviour
{
    [Header("Clone Storer")]
    public CloneStore highGround1Store;
    public CloneStore highGround2Store;
    public CloneStore highGround3Store;
    public CloneStore swordTrapStore;

    public CloneStore enemy1Store;
    public CloneStore enemy2Store;
    public CloneStore enemy3Store;
    public CloneStore enemy4Store;
    public CloneStore enemy5Store;

    public CloneStore goldStore;
    public CloneStore fxGoldStore;
    public CloneStore javelinStore;

    [Header("Enemy Prefabs")]
    public GameObject pfEnemy1;
    public GameObject pfEnemy2;
    public GameObject pfEnemy3;
    public GameObject pfEnemy4;
    public GameObject pfEnemy5;

    [Header("Trap Prefabs")]
    public GameObject pfSwordTrapSmall;
    public GameObject pfSwordTrapBig;
    public GameObject pfJavelin;

    [Header("Higround Prefabs")]
    public GameObject highGround1;
    public GameObject highGround2;
    public GameObject highGround3;

    [Header("Item Prefabs")]
    public GameObject goldObject, fxGoldObject;

    /// <summary>
    /// Each Generate call works on its own stores, so their order here does not change the result.
    /// </summary>
    private void Awake()
    {
        // DontDestroyOnLoad works only on root objects, so this holds only while this component
        // sits on a root object.
        DontDestroyOnLoad(gameObject);
        GenerateHighGround();
        GenerateEnemy();
        GenerateSwordTrap();
        GenerateGoldObject();
        GenerateFxGoldObject();
        GenerateJavelinObject();
    }

    private void GenerateHighGround()
    {
        GameObject highGround = null;
        // Count == 0 is the fill condition: a store holding even one transform is left as is, not
        // topped up.
        if (highGround1Store.listCloneTransform.Count == 0)
        {
            // Pool sizes are 10, 8 and 5 for the three high-ground kinds, 23 instances in all.
            for (int i = 0; i < 10; i++)
            {
                highGround = Instantiate(highGround1);
                highGround1Store.listCloneTransform.Add(highGround.transform);
            }
        }

        if (highGround2Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                highGround = Instantiate(highGround2);
                highGround2Store.listCloneTransform.Add(highGround.transform);
            }
        }

        if (highGround3Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 5; i++)
            {
                highGround = Instantiate(highGround3);
                highGround3Store.listCloneTransform.Add(highGround.transform);
            }
        }

        // Runs over every entry, including ones already in the store, so each high-ground prefab
        // must carry a HighGround component.
        for (int i = 0; i < highGround1Store.listCloneTransform.Count; i++)
        {
            highGround1Store.listCloneTransform[i].GetComponent<HighGround>().KeepGameObjectAlive();
        }
        for (int i = 0; i < highGround2Store.listCloneTransform.Count; i++)
        {
            highGround2Store.listCloneTransform[i].GetComponent<HighGround>().KeepGameObjectAlive();
        }
        for (int i = 0; i < highGround3Store.listCloneTransform.Count; i++)
        {
            highGround3Store.listCloneTransform[i].GetComponent<HighGround>().KeepGameObjectAlive();
        }
    }

    private void GenerateEnemy()
    {
        GameObject enemy = null;
        if (enemy1Store.listCloneTransform.Count == 0)
        {
            // Each of the five enemy kinds gets 8 instances, 40 in all.
            for (int i = 0; i < 8; i++)
            {
                enemy = Instantiate(pfEnemy1);
                enemy1Store.listCloneTransform.Add(enemy.transform);
            }
        }
        if (enemy2Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                enemy = Instantiate(pfEnemy2);
                enemy2Store.listCloneTransform.Add(enemy.transform);
            }
        }
        if (enemy3Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                enemy = Instantiate(pfEnemy3);
                enemy3Store.listCloneTransform.Add(enemy.transform);
            }
        }
        if (enemy4Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                enemy = Instantiate(pfEnemy4);
                enemy4Store.listCloneTransform.Add(enemy.transform);
            }
        }
        if (enemy5Store.listCloneTransform.Count == 0)
        {
            for (int i = 0; i < 8; i++)
            {
                enemy = Instantiate(pfEnemy5);
                enemy5Store.listCloneTransform.Add(enemy.transform);
            }
        }

        // Every enemy prefab must have an EnemyController for this call to succeed.
        for (int i = 0; i < enemy1Store.listCloneTransform.Count; i++)
        {
            enemy1Store.listCloneTransform[i].GetComponent<EnemyController>().KeepGameObjectAlive();
        }
        for (int i = 0; i < enemy2Store.listCloneTransform.Count; i++)
        {
            enemy2Store.listCloneTransform[i].GetComponent<EnemyController>().KeepGameObjectAlive();
        }
        for (int i = 0; i < enemy3Store.listCloneTransform.Count; i++)
        {
            enemy3Store.listCloneTransform[i].GetComponent<EnemyController>().KeepGameObjectAlive();
        }
        for (int i = 0; i < enemy4Store.listCloneTransform.Count; i++)
        {
            enemy4Store.listCloneTransform[i].GetComponent<EnemyController>().KeepGameObjectAlive();
        }
        for (int i = 0; i < enemy5Store.listCloneTransform.Count; i++)
        {
            enemy5Store.listCloneTransform[i].GetComponent<EnemyController>().KeepGameObjectAlive();
        }
    }

    private void GenerateSwordTrap()
    {
        GameObject trap = null;
        if (swordTrapStore.listCloneTransform.Count == 0)
        {
            // Five passes add a small then a big trap, giving 10 transforms that alternate small,
            // big, small, and so on.
            for (int i = 0; i < 5; i++)
            {
                trap = Instantiate(pfSwordTrapSmall);
                swordTrapStore.listCloneTransform.Add(trap.transform);
                trap = Instantiate(pfSwordTrapBig);
                swordTrapStore.listCloneTransform.Add(trap.transform);
            }
        }
        for (int i = 0; i < swordTrapStore.listCloneTransform.Count; i++)
        {
            // Trap, gold and javelin prefabs must carry DeactivateOnPassScreen, which receives the
            // keep-alive call.
            swordTrapStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().KeepGameObjectAlive();
        }
    }

    private void GenerateGoldObject()
    {
        GameObject gold = null;
        // Tops up rather than fills: a store already holding 200 gets 35 more to reach 235.
        while (goldStore.listCloneTransform.Count < 235)
        {
            gold = Instantiate(goldObject);
            goldStore.listCloneTransform.Add(gold.transform);
        }

        for (int i = 0; i < goldStore.listCloneTransform.Count; i++)
        {
            goldStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().KeepGameObjectAlive();
        }
    }

    private void GenerateFxGoldObject()
    {
        GameObject gold = null;
        // Same top-up rule with a target of 5.
        while (fxGoldStore.listCloneTransform.Count < 5)
        {
            gold = Instantiate(fxGoldObject);
            // The gold effect is kept alive as it is created, through its KeepGameObjectAlive
            // component, so entries already in the store before this call get no such call.
            gold.GetComponent<KeepGameObjectAlive>().KeepObjectAlive();
            fxGoldStore.listCloneTransform.Add(gold.transform);
        }
    }

    private void GenerateJavelinObject()
    {
        GameObject javelin = null;
        if (javelinStore.listCloneTransform.Count == 0)
        {
            // Five javelins, created only when the store is empty.
            for (int i = 0; i < 5; i++)
            {
                javelin = Instantiate(pfJavelin);
                javelinStore.listCloneTransform.Add(javelin.transform);
            }
        }

        for (int i = 0; i < javelinStore.listCloneTransform.Count; i++)
        {
            javelinStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().KeepGameObjectAlive();
        }
    }

    private void OnApplicationQuit()
    {
        // Clearing on quit is what makes the next Awake see Count 0 and instantiate fresh pools;
        // only the lists are cleared here, and the instances themselves are not destroyed.
        highGround1Store.listCloneTransform.Clear();
        highGround2Store.listCloneTransform.Clear();
        highGround3Store.listCloneTransform.Clear();
        swordTrapStore.listCloneTransform.Clear();
        goldStore.listCloneTransform.Clear();

        enemy1Store.listCloneTransform.Clear();
        enemy2Store.listCloneTransform.Clear();
        enemy3Store.listCloneTransform.Clear();
        enemy4Store.listCloneTransform.Clear();
        enemy5Store.listCloneTransform.Clear();

        javelinStore.listCloneTransform.Clear();

        fxGoldStore.listCloneTransform.Clear();
    }

}
