/*
 * Checks at global initialization that the configuration has a product model. Without one it
 * raises OnServiceFailed and stays not ready; with one it logs product key, id, root, country and
 * language, then marks itself ready and raises OnServiceReady.
 */
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.ProductService
{
    /// <summary>
    /// Checks that the product model of the configuration is loaded, and reports which product, country and
    /// language the simulator runs.
    /// </summary>
    public class ProductService : MonoBehaviour, IProductService
    {
        [Inject] private IConfiguration configuration;

        /// <summary>
        /// Log prefix: the class name without its namespace.
        /// </summary>
        private readonly string logTag = typeof(ProductService).Name;

        /// <summary>
        /// Full name with namespace, taken from the runtime type, so a subclass reports its own
        /// name.
        /// </summary>
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            var productModel = configuration.ProductModel;
            if (productModel == null)
            {
                // Invoke is skipped when nobody subscribed; the return keeps IsServiceReady false.
                OnServiceFailed?.Invoke(this, ExceptionReason.InitializationErrorLocalized, 1, "Product model not loaded");
                return;
            }

            Debug.Log($"{logTag} Product {productModel.ProductKey} ({productModel.ProductId}), root {productModel.ProductRoot}, country {configuration.Country}, language {configuration.Language}");
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
