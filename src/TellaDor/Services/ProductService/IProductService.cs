namespace TellaDor.Services.ProductService
{
    /// <summary>
    /// Global service of the product the simulator runs (the product model of the configuration).
    /// </summary>
    public interface IProductService : IGlobalService
    {
    }
}
