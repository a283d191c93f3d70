using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// File envelope of the saved tickets; SavedAt is the UTC time of creation.
    /// </summary>
    public class LocalTicketsVO
    {
        public List<TicketVO> Tickets;
        public DateTime SavedAt;

        public static LocalTicketsVO FromTickets(List<TicketVO> items)
        {
            return new LocalTicketsVO { Tickets = items, SavedAt = DateTime.UtcNow };
        }
    }
}
