namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Interface to the GeneralProductDetails and generic product properties
    /// </summary>
    public interface IProductDetails
    {
        /// <summary>
        /// Product is a value type, so the caller passes and receives copies; a change to a
        /// returned Product has no effect until it is passed back through SetProduct.
        /// </summary>
        void SetProduct(Product activeproduct);
        Product GetProduct();
        void SetInstance(int nInstance);
        int GetInstance();

        bool Modified { get; set; }
        /// <summary>
        /// This is read-only, so the map type can only be changed by setting a new Product.
        /// </summary>
        eProductMapType ProductMapType { get; }
        int Instance { get; set; }
        bool CountdownAvailable { get; set; }
    }
}
