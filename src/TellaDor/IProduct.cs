/*
 * Exposes a product key as an int, unlike the string ProductKey in IProductModel.
 */
namespace TellaDor
{
    public interface IProduct
    {
        int GetProductKey();
    }
}
