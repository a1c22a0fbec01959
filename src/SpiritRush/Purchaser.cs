/*
 * Sells one non-consumable and three consumable products through Unity IAP. Start initializes only
 * while the static store controller is null. InitializePurchasing registers each product under a
 * general ID mapped to its App Store and Google Play IDs, and UnityPurchasing.Initialize later
 * calls back either OnInitialized, which stores the controller and extension provider in statics,
 * or OnInitializeFailed. The public Buy methods route through BuyProductID, which only requests
 * the purchase; the outcome arrives asynchronously in ProcessPurchase, which grants the reward, or
 * in OnPurchaseFailed. RestorePurchases uses the Apple extension on iPhone and macOS players.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SpiritRush
{
    /// <summary>
    /// Implements IStoreListener so UnityPurchasing can deliver initialization and purchase
    /// callbacks to this component.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        // Unity IAP objects 
        private static IStoreController m_StoreController;
        /// <summary>
        /// Static like the controller, so a store initialized by one Purchaser stays usable from
        /// later instances.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider;
        private static Action<bool> mr;

        /// <summary>
        /// General product ID: the key used to register, look up and match the product; the
        /// store-specific IDs below map to it.
        /// </summary>
        private static string removeAds = "Remove Ads";

        /// <summary>
        /// Both stores use the same store-specific ID here; the pairs are joined in
        /// InitializePurchasing.
        /// </summary>
        private static string removeAdsApple = "com.telronia.spiritrush.removeads";
        private static string removeAdsAndroid = "com.telronia.spiritrush.removeads";

        private static string buy100kDragnorbs = "Buy 100k Dragnorbs";

        private static string buy100kDragnorbsApple = "com.telronia.spiritrush.100k";
        private static string buy100kDragnorbsAndroid = "com.telronia.spiritrush.100k";

        private static string buy300kDragnorbs = "Buy 300k Dragnorbs";

        private static string buy300kDragnorbsApple = "com.telronia.spiritrush.300k";
        private static string buy300kDragnorbsAndroid = "com.telronia.spiritrush.300k";

        private static string buy1MillionDragnorbs = "Buy 1 Million Dragnorbs";

        private static string buy1MillionDragnorbsApple = "com.telronia.spiritrush.1mill";
        private static string buy1MillionDragnorbsAndroid = "com.telronia.spiritrush.1mill";


        // Use this for initialization
        void Start()
        {
            // The controller is static, so once any instance has initialized, new instances skip
            // initialization.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        // Initialize Product IDs			 			   			   	
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            // The standard module selects the store for the running platform.
            var module = StandardPurchasingModule.Instance();
            var builder = ConfigurationBuilder.Instance(module);

            // NonConsumable purchases stay owned and can be restored; the Consumable packs below
            // can be bought repeatedly.
            builder.AddProduct(removeAds, ProductType.NonConsumable, new IDs()
            {
                {removeAdsApple, AppleAppStore.Name },
                {removeAdsAndroid, GooglePlay.Name },
            });

            builder.AddProduct(buy100kDragnorbs, ProductType.Consumable, new IDs()
            {
                {buy100kDragnorbsApple, AppleAppStore.Name },
                {buy100kDragnorbsAndroid, GooglePlay.Name },
            });

            builder.AddProduct(buy300kDragnorbs, ProductType.Consumable, new IDs()
            {
                {buy300kDragnorbsApple, AppleAppStore.Name },
                {buy300kDragnorbsAndroid, GooglePlay.Name },
            });

            builder.AddProduct(buy1MillionDragnorbs, ProductType.Consumable, new IDs()
            {
                {buy1MillionDragnorbsApple, AppleAppStore.Name },
                {buy1MillionDragnorbsAndroid, GooglePlay.Name },
            });

            // Returns before the store replies; this object receives the result through
            // OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both are set together in OnInitialized, so this is true only after a successful
            // initialization.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyTurnOffAds()
        {
            BuyProductID(removeAds);
            // Logged when the request is made, before the store has answered.
            Debug.Log("Purchased NoAds");
        }

        public void Buy100kDragnorbs()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(buy100kDragnorbs);
            Debug.Log("Bought 100k Dragnorbs");
        }

        public void Buy300kDragnorbs()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(buy300kDragnorbs);
            Debug.Log("Bought 300k Dragnorbs");
        }

        public void Buy1MillionDragnorbs()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(buy1MillionDragnorbs);
            Debug.Log("Bought 1 Million Dragnorbs");
        }

        /// <summary>
        /// Starts a purchase only when the store is initialized and the product exists and is
        /// available; every other case, including an exception, is logged and the call returns
        /// normally.
        /// </summary>
        void BuyProductID(string productId)
        {
            try
            {
                if (IsInitialized())
                {
                    // WithID takes the general ID, not a store-specific one.
                    Product product = m_StoreController.products.WithID(productId);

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
            catch (Exception e)
            {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            }
        }


        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restore runs only on iPhone and macOS players; other platforms just log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");


                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // The callback gets a success flag; restored products are delivered through
                // ProcessPurchase.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        //  
        // IStoreListener callbacks 
        //
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Storing both makes IsInitialized true, which enables buying and restoring.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// On failure both statics stay null, so buy and restore calls log that the store is not
        /// initialized.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Matches the purchased general ID exactly (ordinal): removing ads turns off interstitials
        /// and unlocks everything; each dragnorb pack passes its amount to MenuManager and also
        /// turns off interstitials.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, removeAds, StringComparison.Ordinal))
            {
                EndLevelHUD.TurnOffInterstitialAds();
                MenuManager.instance.UnlockEverything();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, buy100kDragnorbs, StringComparison.Ordinal))
            {
                MenuManager.instance.BuyDragnorbs(100000, true);
                EndLevelHUD.TurnOffInterstitialAds();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, buy300kDragnorbs, StringComparison.Ordinal))
            {
                MenuManager.instance.BuyDragnorbs(300000, true);
                EndLevelHUD.TurnOffInterstitialAds();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, buy1MillionDragnorbs, StringComparison.Ordinal))
            {
                MenuManager.instance.BuyDragnorbs(1000000, true);
                EndLevelHUD.TurnOffInterstitialAds();
            }
            else
            {
                // Unrecognized products are still answered Complete below, so the store treats
                // them as finished.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
             
            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Logs the store-specific ID rather than the general one; nothing is granted or retried.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.

            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
