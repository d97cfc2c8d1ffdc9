// Stand-in for Unity IAP (UnityEngine.Purchasing): the configuration builder, the store controller and
// the listener's answers. The store is pluggable: UnityPurchasing.store decides every purchase. Its
// default, the unpaid store, declines every purchase: a moment later (the next frame) the listener's
// OnPurchaseFailed(product, PaymentDeclined) runs and "store: purchase of <id> declined" is logged.
// Only tests install a paying IStoreBackend; when it pays, the controller hands the listener
// ProcessPurchase(args) with the product's receipt set to the string the backend returned, which must be
// in Unity IAP's unified form {"Store":"...","TransactionID":"...","Payload":"..."} (see
// CrossPlatformValidator for what the payload holds). Every product costs $0.99.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Purchasing
{
    /// <summary>Decides purchases for the stand-in store.</summary>
    public interface IStoreBackend
    {
        /// <summary>The receipt of a paid purchase of the product, or null when the payment is declined.</summary>
        string Purchase(string productId);
    }

    public static class UnityPurchasing
    {
        sealed class UnpaidStore : IStoreBackend
        {
            public string Purchase(string productId) { return null; }
        }

        /// <summary>The store that decides purchases; the unpaid store unless a test installs another.</summary>
        public static IStoreBackend store = new UnpaidStore();

        /// <summary>The localized price string of every product.</summary>
        const string Price = "$0.99";

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> list = new List<Product>();
            foreach (ProductDefinition d in builder.m_products) list.Add(new Product(d, new ProductMetadata(Price)));
            StoreController controller = new StoreController(listener, new ProductCollection(list));
            SdkRunner.After(0f, () =>
            {
                Log.Write("store", "initialized with " + list.Count + " products");
                listener.OnInitialized(controller, controller);
            });
        }
    }

    sealed class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_listener;
        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            m_listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null) return;
            IStoreBackend backend = UnityPurchasing.store;
            SdkRunner.After(0f, () =>
            {
                string receipt = backend != null ? backend.Purchase(product.definition.id) : null;
                if (receipt == null)
                {
                    Log.Write("store", "purchase of " + product.definition.id + " declined");
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                Log.Write("store", "purchase of " + product.definition.id + " paid");
                product.receipt = receipt;
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Restoring always fails here without asking any store. Unity IAP's Apple extension
            // asks the App Store and calls back with its answer.
            Log.Write("store", "restore of purchases failed: not supported by this store");
            if (callback != null) callback(false);
        }
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule { }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule : IPurchasingModule, IGooglePlayConfiguration
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_instance; }
        public void SetPublicKey(string key) { }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        readonly IPurchasingModule m_module;

        ConfigurationBuilder(IPurchasingModule module) { m_module = module; }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Only the first module is kept, and the modules in rest are dropped, so Configure<T>
            // casts that first module alone.
            return new ConfigurationBuilder(first);
        }

        public T Configure<T>() where T : IStoreConfiguration { return (T)m_module; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_products.RemoveAll(p => p.id == id);
            // The product type is dropped, and storeSpecificId always equals the id. Unity IAP's
            // ProductDefinition keeps the type.
            m_products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public ProductMetadata(string priceString) { localizedPriceString = priceString; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products;
        internal ProductCollection(List<Product> products) { m_products = products; }
        public Product WithID(string id) { return m_products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
}
