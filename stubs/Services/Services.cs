// Stand-ins for the outside services the game calls, none of which can be had here: the video-ad
// service (UnityEngine.Advertisements), the billing service (UnityEngine.Purchasing, which always
// answers unpaid), the interstitial-ad service (ChartboostSDK), the analytics service (KHD) and
// the camera motion-blur image effect (UnityStandardAssets.ImageEffects). Each logs what it does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    static class Services
    {
        internal static void Reset() => Advertisements.Advertisement.Reset();
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>Supported on Android and iPhone only; a video shown before Initialize fails, after it is watched.</summary>
    public static class Advertisement
    {
        static bool initialized;
        internal static void Reset() => initialized = false;
        public static bool isSupported => Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        public static bool isInitialized => initialized;
        /// <summary>
        /// Initialization finishes at once and succeeds only on Android and iPhone, whereas the
        /// real service initializes asynchronously, so isInitialized turns true later.
        /// </summary>
        public static void Initialize(string gameId) => initialized = isSupported;
        public static void Show(string placementId, ShowOptions options)
        {
            // The callback runs at once with Finished whenever initialized and no ad is shown,
            // while the real service calls it only when the ad closes and may report Skipped.
            var result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("[ads] video " + (initialized ? "watched" : "could not show"));
            options?.resultCallback?.Invoke(result);
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores)
        {
            foreach (var s in stores) byStore[s] = id;
        }
        internal string For(string store) => byStore.TryGetValue(store, out var id) ? id : null;
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = Application.platform == RuntimePlatform.Android ? GooglePlay.Name : AppleAppStore.Name;
            products.Add(new ProductDefinition(id, storeIDs?.For(store) ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Every product is always purchasable here; in the real service this depends on the
        /// store's answer.
        /// </summary>
        public bool availableToPurchase => true;
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(IEnumerable<Product> products) { all = products.ToArray(); }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    /// <summary>Hands the listener a controller holding the builder's products; every purchase
    /// is answered unpaid, and an Apple restore finds nothing.</summary>
    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized is called at once and OnInitializeFailed never is, unlike the real
        /// service, which answers asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store(listener, builder.products.Select(d => new Product(d))), new Store(listener, new Product[0]));

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; }
            public Store(IStoreListener listener, IEnumerable<Product> all)
            {
                this.listener = listener;
                products = new ProductCollection(all);
            }
            public void InitiatePurchase(Product product)
            {
                Debug.Log("[store] payment declined for " + product.definition.storeSpecificId);
                // Every purchase fails and ProcessPurchase is never called, so no purchase can
                // complete with this stub.
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            public T GetExtension<T>() => this is T t ? t : default;
            /// <summary>
            /// The restore always reports false and restores nothing.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(false);
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public string name;
        public static readonly CBLocation Default = new CBLocation { name = "Default" };
        public override string ToString() => name;
    }

    public static class Chartboost
    {
        /// <summary>
        /// These calls only log; no ad is cached or shown, unlike the real Chartboost service.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) => Debug.Log("[chartboost] interstitial cached at " + location);
        public static void showInterstitial(CBLocation location) => Debug.Log("[chartboost] interstitial shown at " + location);
    }
}

namespace KHD
{
    /// <summary>One shared instance, made on first use.</summary>
    public class SingletonCrossSceneAutoCreate<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ?? (instance = new T());
    }

    /// <summary>Analytics stand-in: logs each event with its parameters.</summary>
    public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
    {
        public void LogEvent(string eventName, bool isTimed = false) =>
            Debug.Log("[analytics] " + eventName + (isTimed ? " (timed)" : ""));
        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed = false) =>
            Debug.Log("[analytics] " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null) =>
            Debug.Log("[analytics] end " + eventName);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Camera image effect stand-in: holds its amount, draws nothing.</summary>
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount = 0.8f;
    }
}
