using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved bonus contents.
    /// </summary>
    public class LocalBonusContentVO
    {
        public List<BonusContentVO> BonusContents;

        public static LocalBonusContentVO FromBonusContents(List<BonusContentVO> items)
        {
            return new LocalBonusContentVO { BonusContents = items };
        }
    }
}
