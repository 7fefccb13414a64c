/*
 * Declares four connection error identifiers, numbered from zero, and a static sorted table,
 * shared by all code, that maps each identifier to a string.
 */
using System.Collections.Generic;

namespace alohacom
{
    public partial class ConnectionErrors
    {
        public enum Id
        {
            COULD_NOT_CONNECT_ERROR_ID = 0,
            COULD_NOT_DISCONNECT_ERROR_ID,
            COULD_NOT_SEND_COMMAND_ERROR_ID,
            ACCOUNT_OR_ITEM_NOT_FOUND_ERROR_ID
        };
        public static SortedList<Id, string> p;
    }
}
