/*
 * Sells the game's products through Unity IAP and reports results through two static events. Init
 * stores the product list and starts an asynchronous store setup that registers those products
 * plus the remove-ads item. BuyProductID and RestorePurchases can only act once the store has
 * answered through OnInitialized. A started purchase comes back either through ProcessPurchase,
 * which checks the receipt locally before raising onProductPurchasedSucceed, or through
 * OnPurchaseFailed, which raises onProductPurchasedFailed. The store callbacks also call
 * StoreStopLoad on AdHTTPService.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// In-app purchasing: configures the store with the game's products. Call Init with the products to sell,
/// then BuyProductID to start a purchase; results are reported through onProductPurchasedSucceed and onProductPurchasedFailed.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {
	// IAP GameProducts used to configure/initialize the store controller
	public GameProduct[] products;
	// actual store controller for IAP
    public IStoreController m_StoreController;   
    // actual extention provider for IAP
    private IExtensionProvider m_StoreExtensionProvider;
    // current pending product to be processed for purchase
    private GameProduct pendingProduct = null;

    #region Events
    // Event emitter for when the product was purchased successfully or not
    public static event Action<string> onProductPurchasedSucceed = null;
    /// <summary>
    /// Both events are static, so all instances share them. The success event passes the store
    /// product ID, while the failure event passes message text instead.
    /// </summary>
    public static event Action<string> onProductPurchasedFailed = null;
    #endregion

    /// <summary>
    /// Init the specified products.
    /// </summary>
    /// <param name="products">Products.</param>
    public void Init(GameProduct[] products) {
        // InitializePurchasing iterates this array, so it must be set first; without a list it
        // would throw on null.
        this.products = products;

        // Once a controller exists, a new list is only stored and is not registered with the store
        // again.
        if(m_StoreController == null) {
            InitializePurchasing();
        }
    }


    /// <summary>
    /// Initializes the purchasing system's configuration builder
    /// </summary>
    public void InitializePurchasing() {
        // If we have already connected to Purchasing ...
        if (IsInitialized()) {
            // ... we are done here.
            return;
        }

        // Initialize returns at once, and the store answers later through OnInitialized or
        // OnInitializeFailed on this object.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		// add IAP product (non-consumable)
		foreach(var prod in products) {
			// Non-consumable means each purchase is owned permanently and can be restored.
			builder.AddProduct(prod.ProductID, ProductType.NonConsumable);
		}

		// Remove-ads is registered apart from the list given to Init.
		builder.AddProduct(Game.DB.removeads.ProductID, ProductType.NonConsumable);

        // now kickoff the initialization        
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// helper method to get the product price with locale
    /// </summary>
    /// <param name="id">Identifier.</param>
    public string GetPriceString(string id) {
        // Before setup finishes, or for an unknown ID, an empty string is returned, so callers may
        // show a blank price.
        if(m_StoreController != null && m_StoreController.products != null) {
            var product = m_StoreController.products.WithID(id);
            if(product != null) {
                return product.metadata.localizedPriceString;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// test whether or not the IAP has been initialized
    /// </summary>
    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Start the purchasing process!
    /// </summary>
	public void BuyProductID(GameProduct gemProduct) {
		Debug.Log (string.Format("{0}", gemProduct.ProductID));

		try {			
			// setup pending purchasing
			pendingProduct = gemProduct;
			// If the store is not ready, the attempt is only logged and neither event is raised.
			if (IsInitialized()) {				
				// start the purchasing process
				Product product = m_StoreController.products.WithID (gemProduct.ProductID);
				// InitiatePurchase only starts the purchase; the outcome arrives later in
				// ProcessPurchase or OnPurchaseFailed.
				if (product != null && product.availableToPurchase) {
					Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));

					// buy the product
					m_StoreController.InitiatePurchase (product);
				} else {
                    if (onProductPurchasedFailed != null)
                    {
                        onProductPurchasedFailed("not available");
                    }
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			} else {
				Debug.Log ("BuyProductID FAIL. Not initialized.");
			}
		} catch(Exception e) {
			Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

    /*
     * restore previously purchased products, store specific behaviour
     */
	public void RestorePurchases() {
		if (!IsInitialized ()) {
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

        // restore purchases for specifif platform - iOS or MacOSX
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			Debug.Log ("RestorePurchases started ...");

			// fetch the store specific extension - IAppleExtensions for both iOS or macOSX
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// The flag reports whether the restore request succeeded. Restored items arrive again
			// through ProcessPurchase, where they are granted, and StoreStopLoad runs in either
			// case.
			apple.RestoreTransactions((result) => {
                if (result) {
                    DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
                    DialogManager.Instance.ShowSubmitDialog("You have successfully restored your purchases!", (r) => { });
                }
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");                
                AdHTTPService.SharedInstance().StoreStopLoad();
            });
                
		} else {
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


    /*
     * methods from IStoreListener
     */ 
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		// set controller
		this.m_StoreController = controller;

        // set extension provider
        this.m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
    }

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        AdHTTPService.SharedInstance().StoreStopLoad();
        bool validPurchase = true;
        #region security verificatino for IAP (verify the receipt)
        // Local validation is available for GooglePlay and Apple stores
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
        // The receipt is checked against the store signing data built into the app and against the
        // bundle identifier; an IAPSecurityException marks it invalid.
        try {
            // On Google Play, result contains list of products.
            // On Apple stores, result contains list of purchase receipts.
            var result = validator.Validate(args.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
        }catch (IAPSecurityException) {
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
        #endregion

        // Listeners grant the item using the store product ID passed here.
        if (validPurchase) {
            if (onProductPurchasedSucceed != null)
            {
                onProductPurchasedSucceed(args.purchasedProduct.definition.id);
            }
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        } else {
            // An invalid receipt grants nothing and shows an error dialog. Both branches return
            // Complete, so the store will not deliver this transaction again.
            DialogManager.Instance.SetLabel(string.Empty, string.Empty, "OK");
            DialogManager.Instance.ShowSubmitDialog("Purchase Error", "Signature Verification Failed", (result) => 
            {
             });
        }
		// return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        AdHTTPService.SharedInstance().StoreStopLoad();
        if (onProductPurchasedFailed != null)
        {
            onProductPurchasedFailed("PURCHASE FAILED: " + failureReason.ToString());
        }
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

    /// <summary>
    /// ProductID must equal the store's identifier, since it is used to register, look up and buy
    /// the product; Index is not read in this class.
    /// </summary>
    public interface GameProduct {
        int Index { get; }
        string ProductID { get; }
    }
}
