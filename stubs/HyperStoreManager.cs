// Stand-in for the HyperStore purchase plug-in (no store or billing here): every purchase answers unpaid,
// so successCall is never raised by it; restoring finds nothing. Each call prints a line.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace HyperStore
{
    public class HyperStoreManager : MonoBehaviour
    {
        public static HyperStoreManager instance;
        public static Action<Product> successCall;

        public string[] productIds;

        void Awake()
        {
            if (instance == null)
                instance = this;
            else if (instance != this)
                Destroy(this);
        }

        public virtual void BuyProductID(string productId)
        {
            Console.WriteLine("HyperStore: BuyProductID " + productId + " -> not paid");
        }

        public int GetIndexWithID(Product product) { return Array.IndexOf(productIds, product.id); }

        public void RestorePurchases() { Console.WriteLine("HyperStore: RestorePurchases -> nothing to restore"); }
    }
}
