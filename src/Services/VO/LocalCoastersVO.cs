using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved coasters; SavedAt is the UTC time of creation.
    /// </summary>
    public class LocalCoastersVO
    {
        public List<CoasterVO> Coasters;
        public DateTime SavedAt;

        public static LocalCoastersVO FromCoasters(List<CoasterVO> items)
        {
            return new LocalCoastersVO { Coasters = items, SavedAt = DateTime.UtcNow };
        }
    }
}
