using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved categories; SavedAt is the UTC time of creation.
    /// </summary>
    public class LocalCategoriesVO
    {
        public List<CategoryVO> Categories;
        public DateTime SavedAt;

        public static LocalCategoriesVO FromCategories(List<CategoryVO> items)
        {
            return new LocalCategoriesVO { Categories = items, SavedAt = DateTime.UtcNow };
        }
    }
}
