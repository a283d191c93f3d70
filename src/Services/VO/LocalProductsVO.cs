using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved products (videos.ar or events.ar); SavedAt is the UTC time of creation.
    /// </summary>
    public class LocalProductsVO
    {
        public List<ProductVO> Products;
        public DateTime SavedAt;

        public static LocalProductsVO FromProducts(List<ProductVO> items)
        {
            return new LocalProductsVO { Products = items, SavedAt = DateTime.UtcNow };
        }
    }
}
