/*
 * Unlike the category, coaster, park, product and ticket envelopes, this one holds no SavedAt
 * time, only the transaction list.
 */
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved purchase transactions.
    /// </summary>
    public class LocalNonConsumableTransactionVO
    {
        public List<NonConsumableTransactionVO> Transactions;

        public static LocalNonConsumableTransactionVO FromNonConsumableTransactionList(List<NonConsumableTransactionVO> items)
        {
            // Stores the list reference as given, so later edits to items show here, and a null
            // list stays null.
            return new LocalNonConsumableTransactionVO { Transactions = items };
        }
    }
}
