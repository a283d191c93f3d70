using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved parks; SavedAt is the UTC time of creation.
    /// </summary>
    public class LocalParksVO
    {
        public List<ParkVO> Parks;
        public DateTime SavedAt;

        public static LocalParksVO FromParks(List<ParkVO> items)
        {
            return new LocalParksVO { Parks = items, SavedAt = DateTime.UtcNow };
        }
    }
}
