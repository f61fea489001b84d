/*
 * Wraps the Android billing client. It maps short keys to store SKUs, registers all products,
 * connects, and turns successful results into hero unlocks, gold and stamina in the saved player
 * data. Setup runs in a fixed order: Awake fills the key table; Init registers products and
 * listeners once per process; the connect callback requests product details; and the details
 * callback restores owned items and marks the manager inited. Coin and stamina packs are consumed
 * after purchase and rewarded only on consume. Hero and sale packs grant on purchase and are kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppPurchaseManager : MonoBehaviour {
	/// <summary>
	/// Listeners receive the full store SKU that was just granted or restored, not the short key.
	/// </summary>
	public delegate void DonePurchase(string item);
	/// <summary>
	/// Static, so subscribers hear every result whichever instance registered the billing handlers;
	/// a consumable raises it twice, once after purchase and once after consume.
	/// </summary>
	public static event DonePurchase doneInAppPurchase;

	/// <summary>
	/// Becomes true only after the product details come back successfully; exposed through
	/// isInited.
	/// </summary>
	private static bool IsInitialized = false;

	//Create a dictionary to help translate key to SKU
	private static Dictionary<string, string> keyDictionary = new Dictionary<string, string>();
    private static Dictionary<string, int> goldIapDictionary;
    private static Dictionary<string, int> staminaIapDictionary;
    private static Dictionary<string, int> salePackIapDictionary;
	/// <summary>
	/// Static so that it survives new instances; it keeps products and handlers from being
	/// registered again, which would make each callback fire more than once.
	/// </summary>
	private static bool ListnersAdded = false;

	void Awake()
	{
		// The table must be filled before Init, whose indexer lookups throw KeyNotFoundException
		// for any missing key.
		SetUpDict();
		Init();
	}
	//Here we init and add billing events listeners as well as setup Inventory
	public void Init()
	{

		if(ListnersAdded) {
			return;
		}

        // All twenty products (3 stamina, 7 gold, 5 hero and 5 sale packs) are registered before
        // Connect and before details are requested in OnBillingConnected.
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKSTAMINA1"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKSTAMINA2"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKSTAMINA3"]);

        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD1"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD2"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD3"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD4"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD5"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD6"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["PACKGOLD7"]);

        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["CHARACTER3"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["CHARACTER3SALE"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["CHARACTER4"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["CHARACTER5"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["CHARACTER6"]);

        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["SALEPACK1"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["SALEPACK2"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["SALEPACK3"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["SALEPACK4"]);
        AndroidInAppPurchaseManager.Client.AddProduct(keyDictionary["SALEPACK5"]);

        // Handlers are attached before Connect so that a setup-finished callback raised during
        // Connect is still caught.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
	
		AndroidInAppPurchaseManager.Client.Connect();

		// Set as soon as Connect is requested, whatever its outcome, so later Init calls return
		// early without reconnecting.
		ListnersAdded = true;
	}

	void SetUpDict()
	{
        // Each key is added only if absent: the static table outlives instances, and
        // Dictionary.Add throws on a duplicate when another instance runs Awake.
        if (!keyDictionary.ContainsKey("PACKGOLD1"))
            keyDictionary.Add("PACKGOLD1", "com.pelvetro.stickmanrevenge.coinpack1");
        if (!keyDictionary.ContainsKey("PACKGOLD2"))
            keyDictionary.Add("PACKGOLD2", "com.pelvetro.stickmanrevenge.coinpack2");
        if (!keyDictionary.ContainsKey("PACKGOLD3"))
            keyDictionary.Add("PACKGOLD3", "com.pelvetro.stickmanrevenge.coinpack3");
        if (!keyDictionary.ContainsKey("PACKGOLD4"))
            keyDictionary.Add("PACKGOLD4", "com.pelvetro.stickmanrevenge.coinpack4");
        if (!keyDictionary.ContainsKey("PACKGOLD5"))
            keyDictionary.Add("PACKGOLD5", "com.pelvetro.stickmanrevenge.coinpack5");
        if (!keyDictionary.ContainsKey("PACKGOLD6"))
            keyDictionary.Add("PACKGOLD6", "com.pelvetro.stickmanrevenge.coinpack6");
        if (!keyDictionary.ContainsKey("PACKGOLD7"))
            keyDictionary.Add("PACKGOLD7", "com.pelvetro.stickmanrevenge.coinpack7");
        if (!keyDictionary.ContainsKey("PACKSTAMINA1"))
            keyDictionary.Add("PACKSTAMINA1", "com.pelvetro.stickmanrevenge.staminapack1");
        if (!keyDictionary.ContainsKey("PACKSTAMINA2"))
            keyDictionary.Add("PACKSTAMINA2", "com.pelvetro.stickmanrevenge.staminapack2");
        if (!keyDictionary.ContainsKey("PACKSTAMINA3"))
            keyDictionary.Add("PACKSTAMINA3", "com.pelvetro.stickmanrevenge.staminapack3");
        if (!keyDictionary.ContainsKey("CHARACTER3"))
            keyDictionary.Add("CHARACTER3", "com.pelvetro.stickmanrevenge.hero3");
        if(!keyDictionary.ContainsKey("CHARACTER3SALE"))
            keyDictionary.Add("CHARACTER3SALE", "com.pelvetro.stickmanrevenge.hero3.sale");
        if (!keyDictionary.ContainsKey("CHARACTER4"))
            keyDictionary.Add("CHARACTER4", "com.pelvetro.stickmanrevenge.hero4");
        if (!keyDictionary.ContainsKey("CHARACTER5"))
            keyDictionary.Add("CHARACTER5", "com.pelvetro.stickmanrevenge.hero5");
        if (!keyDictionary.ContainsKey("CHARACTER6"))
            keyDictionary.Add("CHARACTER6", "com.pelvetro.stickmanrevenge.hero6");
        if (!keyDictionary.ContainsKey("SALEPACK1"))
            keyDictionary.Add("SALEPACK1", "com.pelvetro.stickmanrevenge.salepack1");
        if (!keyDictionary.ContainsKey("SALEPACK2"))
            keyDictionary.Add("SALEPACK2", "com.pelvetro.stickmanrevenge.salepack2");
        if (!keyDictionary.ContainsKey("SALEPACK3"))
            keyDictionary.Add("SALEPACK3", "com.pelvetro.stickmanrevenge.salepack3");
        if (!keyDictionary.ContainsKey("SALEPACK4"))
            keyDictionary.Add("SALEPACK4", "com.pelvetro.stickmanrevenge.salepack4");
        if (!keyDictionary.ContainsKey("SALEPACK5"))
            keyDictionary.Add("SALEPACK5", "com.pelvetro.stickmanrevenge.salepack5");
    }

	//This is where you can make purchases
	private static void purchase(string SKU) {
		// Starts the store flow; the outcome arrives later through OnProductPurchased.
		AndroidInAppPurchaseManager.Client.Purchase(SKU);
	}

	//we also will need it for consuming items not only purchasing
	private static void consume(string SKU) {
		// The outcome arrives through OnProductConsumed, which is where consumable rewards are
		// granted.
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}

	//check if we are inited, we can not make any purchases before it
	public static bool isInited 
	{
		get {
			// PurchaseItem checks this and refuses to buy while it is false.
			return IsInitialized;
		}
	}
	
	private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// Switches on the full store SKU. The CHARACTER3 and CHARACTER3SALE SKUs both unlock
		// Character2Data, and each later hero key maps one lower, e.g. CHARACTER6 to
		// Character5Data.
		switch(purchase.SKU)
        {
            case "com.pelvetro.stickmanrevenge.hero3":
            case "com.pelvetro.stickmanrevenge.hero3.sale":
                BinaryDataManager.Instance.Character2Data.Available = true;
                break;
            case "com.pelvetro.stickmanrevenge.hero4":
                BinaryDataManager.Instance.Character3Data.Available = true;
                break;
            case "com.pelvetro.stickmanrevenge.hero5":
                BinaryDataManager.Instance.Character4Data.Available = true;
                break;
            case "com.pelvetro.stickmanrevenge.hero6":
                BinaryDataManager.Instance.Character5Data.Available = true;
                break;
            // Each SALEPACKn SKU unlocks CharacternData (e.g. SALEPACK1 unlocks Character1Data)
            // and adds 120 stamina and 30000 gold at purchase time.
            case "com.pelvetro.stickmanrevenge.salepack1":
                BinaryDataManager.Instance.Character1Data.Available = true;
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            case "com.pelvetro.stickmanrevenge.salepack2":
                BinaryDataManager.Instance.Character2Data.Available = true;
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            case "com.pelvetro.stickmanrevenge.salepack3":
                BinaryDataManager.Instance.Character3Data.Available = true;
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            case "com.pelvetro.stickmanrevenge.salepack4":
                BinaryDataManager.Instance.Character4Data.Available = true;
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            case "com.pelvetro.stickmanrevenge.salepack5":
                BinaryDataManager.Instance.Character5Data.Available = true;
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            default:
                // Any other SKU, here the coin and stamina packs, grants nothing yet; it is
                // consumed, and the reward comes from OnProcessingConsumeProduct.
                consume(purchase.SKU);
                break;
        }
        // Raised for every successful purchase, including consumables whose reward is still
        // pending.
        if(doneInAppPurchase != null)
        {
            doneInAppPurchase(purchase.SKU);
        }
	}

	//here we do logic for purchased item
	//we separate logic for managed and unmanaged items
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
        // Grants consumable rewards: coin packs 1 to 7 give 5000, 12000, 30000, 70000, 150000,
        // 400000 and 400000 gold, and pack 7 also adds 100 stamina; stamina packs 1 to 3 give 20,
        // 120 and 250.
        switch (purchase.SKU)
        {
            case "com.pelvetro.stickmanrevenge.coinpack1":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(5000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack2":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(12000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack3":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(30000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack4":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(70000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack5":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(150000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack6":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(400000);
                break;
            case "com.pelvetro.stickmanrevenge.coinpack7":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyGold(400000);
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(100);
                break;
            case "com.pelvetro.stickmanrevenge.staminapack1":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(20);
                break;
            case "com.pelvetro.stickmanrevenge.staminapack2":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(120);
                break;
            case "com.pelvetro.stickmanrevenge.staminapack3":
                BinaryDataManager.Instance.PlayerInGameAsset.ModifyStamina(250);
                break;
            // Hero and sale-pack rewards were already given at purchase, so a consume result for
            // them adds nothing; unlisted SKUs fall through the same way.
            case "com.pelvetro.stickmanrevenge.hero3":
            case "com.pelvetro.stickmanrevenge.hero3.sale":
            case "com.pelvetro.stickmanrevenge.hero4":
            case "com.pelvetro.stickmanrevenge.hero5":
            case "com.pelvetro.stickmanrevenge.hero6":
            case "com.pelvetro.stickmanrevenge.salepack1":
            case "com.pelvetro.stickmanrevenge.salepack2":
            case "com.pelvetro.stickmanrevenge.salepack3":
            case "com.pelvetro.stickmanrevenge.salepack4":
            case "com.pelvetro.stickmanrevenge.salepack5":
            //do nothing
                break;
            
		}
        // Raised for every successful consume, whatever the SKU.
        if(doneInAppPurchase != null)
        {
            doneInAppPurchase(purchase.SKU);
        }
	}
	
	
	//inapp purchase callback
	private void OnProductPurchased(BillingResult result) {
		// Unsuccessful results are dropped without raising doneInAppPurchase.
		if(result.IsSuccess) {
			OnProcessingPurchasedProduct(result.Purchase);
		}
	}
	
	//calback for billing product consumed
	private static void OnProductConsumed(BillingResult result) {
		// As with purchases, only successful consumes reach the reward switch.
		if(result.IsSuccess) {
			OnProcessingConsumeProduct(result.Purchase);
		}
	}
	
	//setup billing callback
	private static void OnBillingConnected(BillingResult result) 
	{
		// Unsubscribing before checking the result makes this a one-shot handler whether setup
		// succeeded or not.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.IsSuccess) {
			//Store connection is Successful. Next we loading product and customer purchasing details
			
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		}
	}
	
	//Store connected and we ready to load inventory information
	private static void OnRetrieveProductsFinised(BillingResult result) {

        // Also one-shot: removed before the result is checked.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		//Product Details and Purchasing information is loaded, now we ready to check Purchasing Inventory details
		if(result.IsSuccess) {
			// Owned items are reconciled before IsInitialized is set, so PurchaseItem stays
			// blocked until the restore pass has run.
			UpdateStoreData();
			IsInitialized = true;
		}
	}
	
	//This is where we do logic for all store purchased items
	private static void UpdateStoreData() {
        // Coin and stamina packs still held in the inventory are consumed now; their rewards then
        // arrive through OnProductConsumed.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD1"])) {
			consume(keyDictionary["PACKGOLD1"]);
		}

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD2"]))
        {
            consume(keyDictionary["PACKGOLD2"]);
        }

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD3"]))
        {
            consume(keyDictionary["PACKGOLD3"]);
        }

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD4"]))
        {
            consume(keyDictionary["PACKGOLD4"]);
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD5"]))
        {
            consume(keyDictionary["PACKGOLD5"]);
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD6"]))
        {
            consume(keyDictionary["PACKGOLD6"]);
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKGOLD7"]))
        {
            consume(keyDictionary["PACKGOLD7"]);
        }

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKSTAMINA1"]))
        {
            consume(keyDictionary["PACKSTAMINA1"]);
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKSTAMINA2"]))
        {
            consume(keyDictionary["PACKSTAMINA2"]);
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["PACKSTAMINA3"]))
        {
            consume(keyDictionary["PACKSTAMINA3"]);
        }
        // Owned heroes and sale packs unlock their character only if it is not already available,
        // so the event fires only for characters this pass changes; sale packs restore the hero
        // but not their stamina or gold.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["CHARACTER3"]) && !BinaryDataManager.Instance.Character2Data.Available)
        {
            BinaryDataManager.Instance.Character2Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["CHARACTER3"]);
            }
        }
        // CHARACTER3 and CHARACTER3SALE share Character2Data, so if both are owned, the first
        // check unlocks it and this one is skipped.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["CHARACTER3SALE"]) && !BinaryDataManager.Instance.Character2Data.Available)
        {
            BinaryDataManager.Instance.Character2Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["CHARACTER3SALE"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["CHARACTER4"]) && !BinaryDataManager.Instance.Character3Data.Available)
        {
            BinaryDataManager.Instance.Character3Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["CHARACTER4"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["CHARACTER5"]) && !BinaryDataManager.Instance.Character4Data.Available)
        {
            BinaryDataManager.Instance.Character4Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["CHARACTER5"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["CHARACTER6"]) && !BinaryDataManager.Instance.Character5Data.Available)
        {
            BinaryDataManager.Instance.Character5Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["CHARACTER6"]);
            }
        }
        // SALEPACKn restores CharacternData, matching the mapping in OnProcessingPurchasedProduct.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["SALEPACK1"]) && !BinaryDataManager.Instance.Character1Data.Available)
        {
            BinaryDataManager.Instance.Character1Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["SALEPACK1"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["SALEPACK2"]) && !BinaryDataManager.Instance.Character2Data.Available)
        {
            BinaryDataManager.Instance.Character2Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["SALEPACK2"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["SALEPACK3"]) && !BinaryDataManager.Instance.Character3Data.Available)
        {
            BinaryDataManager.Instance.Character3Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["SALEPACK3"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["SALEPACK4"]) && !BinaryDataManager.Instance.Character4Data.Available)
        {
            BinaryDataManager.Instance.Character4Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["SALEPACK4"]);
            }
        }
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(keyDictionary["SALEPACK5"]) && !BinaryDataManager.Instance.Character5Data.Available)
        {
            BinaryDataManager.Instance.Character5Data.Available = true;
            if (doneInAppPurchase != null)
            {
                doneInAppPurchase(keyDictionary["SALEPACK5"]);
            }
        }
    }

	public void PurchaseItem(string SKU)
	{
		// SKU here is a short key such as SALEPACK3; it is translated through keyDictionary, so an
		// unknown key throws KeyNotFoundException before any check.
		if(InAppPurchaseManager.isInited) {
            //A sale pack whose hero is already owned can not be bought again
            switch (keyDictionary[SKU])
            {
                case "com.pelvetro.stickmanrevenge.salepack1":
                    if (BinaryDataManager.Instance.Character1Data.Available)
                    {
                        AndroidToast.ShowToastNotification("You owned this hero!");
                        return;
                    }
                        break;
                case "com.pelvetro.stickmanrevenge.salepack2":
                    if (BinaryDataManager.Instance.Character2Data.Available)
                    {
                        AndroidToast.ShowToastNotification("You owned this hero!");
                        return;
                    }
                    break;
                // Example: SALEPACK3 while Character3Data is available shows a toast and returns
                // without starting a purchase.
                case "com.pelvetro.stickmanrevenge.salepack3":
                   if (BinaryDataManager.Instance.Character3Data.Available)
                    {
                        AndroidToast.ShowToastNotification("You owned this hero!");
                        return;
                    }
                    break;
                case "com.pelvetro.stickmanrevenge.salepack4":
                    if (BinaryDataManager.Instance.Character4Data.Available)
                    {
                        AndroidToast.ShowToastNotification("You owned this hero!");
                        return;
                    }
                    break;
                case "com.pelvetro.stickmanrevenge.salepack5":
                    if (BinaryDataManager.Instance.Character5Data.Available)
                    {
                        AndroidToast.ShowToastNotification("You owned this item!");
                        return;
                    }
                    break;
                default:
                    break;
            }
            // Non-sale keys, and sale packs whose hero is not yet owned, reach the store here.
            purchase(keyDictionary[SKU]);
        }
        else
        {
            // Reached whenever isInited is false, including when billing setup or product
            // retrieval did not succeed.
            AndroidMessage.Create("Error", "PaymnetManagerExample not yet inited");
        }
        
	}

    public void PurchaseCharacter(int characterID)
    {
        // characterID matches the CharacternData index: 2 buys the CHARACTER3SALE SKU rather than
        // CHARACTER3, and 3 to 5 buy CHARACTER4 to CHARACTER6.
        switch (characterID)
        {
            case 2:
                PurchaseItem("CHARACTER3SALE");
                break;
            case 3:
                PurchaseItem("CHARACTER4");
                break;
            case 4:
                PurchaseItem("CHARACTER5");
                break;
            case 5:
                PurchaseItem("CHARACTER6");
                break;
            // Any other ID, including 0 and 1, starts no purchase.
            default:
                break;
        }
    }

    public void Restore()
    {
        
    }
}
