// Stand-in for Unity IAP's Product (no store here): a product is its id.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public readonly string id;

        public Product(string id) { this.id = id; }
    }
}
