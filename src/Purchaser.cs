using System;
using UnityEngine;
using UnityEngine.Purchasing;
using SecPlayerPrefs;




/// <summary>
/// Unity IAP listener. It registers the products, starts purchases and adds coins for completed
/// coin packs.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.
    public static string kProductIDConsumable =  "consumable";
    public static string kProductIDNonConsumable =  "nonconsumable";
    public static string kProductIDSubscription =  "subscription"; 
    public static string kProductIDCoinsXilia = "xiliacoins";
    public static string kProductIDCoinsPenteXiliades = "pentexiliadescoins";
    public static string kProductIDCoinsDekaXiliades = "dekaxiliadescoins";



    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 
    
    
    /// <summary>
    /// Static, so the store connection outlives scene reloads and Start does not initialize again.
    /// </summary>
    private static IStoreController m_StoreController;  // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.


    void Start()
    {
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
        // The three coin packs are consumable, so they can be bought again and again.
        builder.AddProduct(kProductIDCoinsXilia, ProductType.Consumable);
        builder.AddProduct(kProductIDCoinsPenteXiliades, ProductType.Consumable);
        builder.AddProduct(kProductIDCoinsDekaXiliades, ProductType.Consumable);
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
        // The subscription uses a different store id on Apple and on Google Play.
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });
        // Initialization is asynchronous. Until OnInitialized runs, IsInitialized is false and
        // purchase calls only log.
        UnityPurchasing.Initialize (this, builder);
    }


    private bool IsInitialized()
    {
        // Both must be set; they are assigned together in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }
    public void BuyCoinsXilia()
    {
        BuyProductID(kProductIDCoinsXilia);
    }

    public void BuyCoinsPenteXiliades()
    {
        BuyProductID(kProductIDCoinsPenteXiliades);
    }
    public void BuyCoinsDekaXiliades()
    {
        BuyProductID(kProductIDCoinsDekaXiliades);
    }
    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }

  
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {

            Product product = m_StoreController.products.WithID(productId);

            // WithID returns null for an id that was never registered.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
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
        }
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore runs only on Apple platforms; elsewhere it just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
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


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }



    /// <summary>
    /// Coin packs add 1000, 5000 or 15000 coins and save at once. The non-consumable and the
    /// subscription add nothing. Every product, even an unknown one, is reported Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoinsXilia, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SavesManager.Coins += 1000;
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoinsPenteXiliades, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SavesManager.Coins += 5000;
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoinsDekaXiliades, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SavesManager.Coins += 15000;
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("NTBBDR", SavesManager.Coins);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the general one.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
