/*
 * Sells in-game consumables through Unity IAP and routes each purchase outcome back to the UI.
 * Start calls InitializePurchasing, which registers seven consumable product ids and starts
 * asynchronous initialization with this object as the store listener; OnInitialized then stores
 * the controller and extension provider in static fields shared by every instance. A view
 * registers itself per product id via AddToDictionary, BuyConsumable asks the store to purchase,
 * and the store answers through ProcessPurchase or OnPurchaseFailed, which look up that view and
 * call its success or failure method. ProcessPurchase also validates the receipt locally and sends
 * revenue-tracking events.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using System.Collections.Generic;

using Kochava;
using System.Runtime.InteropServices;


public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so every Purchaser instance shares one store connection; Start skips initialization
    /// once it is set.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Maps a product id to the view told about that product's purchase result; static, so
    /// registrations are shared across instances, with one view per id.
    /// </summary>
    private static Dictionary<string, GemItemView> dictionary = new Dictionary<string, GemItemView>();

    /// <summary>
    /// Product ids registered as consumables in InitializePurchasing; the same strings key the
    /// WithID lookups and the view dictionary.
    /// </summary>
    public static string kProductIDCoins55 = "bird.blast.coins.55";
    public static string kProductIDCoins140 = "bird.blast.coins.140";
    public static string kProductIDCoins285 = "bird.blast.coins.285";
    public static string kProductIDCoins595 = "bird.blast.coins.595";
    public static string kProductIDCoins1575 = "bird.blast.coins.1575";
    public static string kProductIDCoins3285 = "bird.blast.coins.3285";

    public static string kProductIDPack01 = "bird.blast.pack.01";

		[DllImport("__Internal")]
				private static extern string _getReceipt();
    void Start()
    {
        // Initialization is skipped once a controller has been received; until OnInitialized
        // arrives, each starting instance calls InitializePurchasing.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProductIDCoins55, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins140, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins285, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins595, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins1575, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins3285, ProductType.Consumable);

        builder.AddProduct(kProductIDPack01, ProductType.Consumable);


        // Initialization completes asynchronously with this object as listener; until
        // OnInitialized runs, IsInitialized stays false and purchases fail.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both values are set only in OnInitialized.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Inserts or replaces, so the latest view registered for an id is the one notified.
    /// </summary>
    public void AddToDictionary(string str, GemItemView gemItemView)
    {
        if (! dictionary.ContainsKey(str))
        {
            dictionary.Add(str, gemItemView);
        }
        else
        {
            dictionary[str] = gemItemView;
        }
    }

    public void BuyConsumable(string productId)
    {
        BuyProductID(productId);
    }

    public void BuyNonConsumable()
    {
        
    }

    public void BuySubscription()
    {
        
    }


    /// <summary>
    /// A missing or unavailable product is only logged; the registered view is notified only in the
    /// not-initialized branch.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The result arrives later through ProcessPurchase or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (dictionary.ContainsKey(productId))
                dictionary[productId].OnPurchaseFailed();
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on iPhone and macOS players; the callback gets just a success
        // flag, and restored transactions come back through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Leaves the controller null, so purchases keep failing as not initialized until
    /// InitializePurchasing is called again and succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Stays true unless Validate throws IAPSecurityException, and the Amazon branch below sets
        // it true again.
        bool validPurchase = true;
        // Local validation with the generated Google Play and Apple tangle data and this app's
        // bundle identifier; Validate throws IAPSecurityException for a receipt that fails.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            // Validate can return several receipts; each is logged and, outside EU countries, gets
            // its own revenue event.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                if (!Utils.CheckIsEUCountry())
                {
                    Kochava.Event event1 = new Kochava.Event(Kochava.EventType.RevenuePurchase);

                    // Price, currency and name come from the store controller's product for the
                    // receipt's id; localizedPrice is a decimal, converted through float to
                    // double.
                    event1.price = (double)(float)m_StoreController.products.WithID(productReceipt.productID).metadata.localizedPrice;
                    event1.currency = m_StoreController.products.WithID(productReceipt.productID).metadata.isoCurrencyCode;
                    event1.name = m_StoreController.products.WithID(productReceipt.productID).definition.id;

                    // The unified receipt is JSON with Store and Payload fields; on Android with
                    // Google Play the payload is JSON again, whose json and signature are attached
                    // to the event.
                    var dict = MiniJson.JsonDecode(args.purchasedProduct.receipt) as Dictionary<string, object>;
                    if (dict != null)
                    {
                        string store = (string)dict["Store"];
                        string payload = (string)dict["Payload"];

                        if (Application.platform == RuntimePlatform.Android
                            && StandardPurchasingModule.Instance().appStore == AppStore.GooglePlay)
                        {
                            var dict1 = MiniJson.JsonDecode(payload) as Dictionary<string, object>;
                            if (dict1 != null)
                            {
                                string json = (string)dict1["json"];
                                string signature = (string)dict1["signature"];
                                event1.setReceiptFromGooglePlayStore(json, signature);
                            }
                        }
                    }

                    Tracker.SendEvent(event1);
                }

            } 
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        // On the Amazon store the purchase counts as valid whatever validation found, and a
        // revenue event is built from the purchased product's own definition id.
        if (StandardPurchasingModule.Instance().appStore == AppStore.AmazonAppStore)
        {
            validPurchase = true;
            if (m_StoreController.products.WithID(args.purchasedProduct.definition.id) != null)
                Tracker.SendEvent(new Kochava.Event(Kochava.EventType.RevenuePurchase)
                    {
                        price = (double)(float)m_StoreController.products.WithID(args.purchasedProduct.definition.id).metadata.localizedPrice,
                        currency = m_StoreController.products.WithID(args.purchasedProduct.definition.id).metadata.isoCurrencyCode,
                        name = m_StoreController.products.WithID(args.purchasedProduct.definition.id).definition.id,           
                    }
                );
        }



        // Views are notified by definition id; a valid purchase with no registered view is only
        // logged.
        if (validPurchase)
        {
            if (dictionary.ContainsKey(args.purchasedProduct.definition.id))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                dictionary[args.purchasedProduct.definition.id].OnPurchasedSucceeded();
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

            }
        }
        else
        {
            if (dictionary.ContainsKey(args.purchasedProduct.definition.id))
                dictionary[args.purchasedProduct.definition.id].OnPurchaseFailed();

        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Logs the store-specific id but looks the view up by the definition id.
    /// </summary>
    public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        if (dictionary.ContainsKey(product.definition.id))
            dictionary[product.definition.id].OnPurchaseFailed();
    }
}
