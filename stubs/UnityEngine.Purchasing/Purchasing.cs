// Plain stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Extension): there is no
// store here, so on the frame after UnityPurchasing.Initialize the listener hears
// OnInitializeFailed(PurchasingUnavailable), as on a device without one, and nothing can be bought.
// Host.onReset clears any answer not yet given.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is not kept here; Unity's ProductDefinition stores it as its type.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        public bool availableToPurchase { get; private set; }

        public string receipt { get; private set; }
    }

    public class ProductCollection
    {
        /// <summary>
        /// Nothing in this stub ever sets all, so it stays null; in Unity it holds every product of
        /// the configuration.
        /// </summary>
        public Product[] all { get; private set; }

        /// Null when no product has that id.
        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products = new HashSet<ProductDefinition>();

        /// <summary>
        /// The modules passed in are not kept here, unlike Unity, whose builder holds them for
        /// setting up the stores.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static List<Action> answers = new List<Action>();

        static UnityPurchasing()
        {
            Host.onFrame += answer;
            Host.onReset += () => answers.Clear();
        }

        /// Answers on the next frame, as the store answers later on a device.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The builder and its products are not read here, unlike Unity, which registers those
            // products with the store.
            answers.Add(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
        }

        static void answer()
        {
            Action[] now = answers.ToArray();
            answers.Clear();
            foreach (Action a in now)
            {
                a();
            }
        }
    }
}
