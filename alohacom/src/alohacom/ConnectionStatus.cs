/*
 * Wraps a connection status identifier as an object whose equality and ordering follow the
 * identifier's integer value. An instance built without an argument holds a negative sentinel that
 * isValid reports as unset, until setId replaces it. Every operator maps a null reference to that
 * same sentinel, so null and an unset instance compare equal and both sort below NOT_CONNECTED.
 * The implicit conversion lets an Id stand wherever a ConnectionStatus is expected.
 */
using System.Collections.Generic;

namespace alohacom
{
    public class ConnectionStatus
    {
        public enum Id
        {
            NOT_CONNECTED = 0,
            CONNECTED = 1,
            DISCONNECTING = 2
        };

        /// <summary>
        /// Negative, so it lies below every enum value: isValid can tell an unset status apart, and
        /// ordering puts it first.
        /// </summary>
        private const int INVALID_ID = -1234567;

        /// <summary>
        /// Static table keyed by status identifier, shared by all instances.
        /// </summary>
        public static SortedList<Id, uint> p;

        private int id;

        public ConnectionStatus()
        {
            id = INVALID_ID;
        }

        public ConnectionStatus(Id id)
        {
            this.id = (int)id;
        }

        public static implicit operator ConnectionStatus(Id id)
        {
            return new ConnectionStatus(id);
        }

        public bool isValid()
        {
            return id != INVALID_ID;
        }

        public void setId(Id id)
        {
            this.id = (int)id;
        }

        private static int idOf(ConnectionStatus status)
        {
            // Null reads as the sentinel, so no operator throws on a null operand; for example,
            // (ConnectionStatus)null == new ConnectionStatus() yields true.
            return ReferenceEquals(status, null) ? INVALID_ID : status.id;
        }

        public static bool operator ==(ConnectionStatus a, ConnectionStatus compare)
        {
            return idOf(a) == idOf(compare);
        }

        public static bool operator !=(ConnectionStatus a, ConnectionStatus compare)
        {
            return idOf(a) != idOf(compare);
        }

        public static bool operator ==(ConnectionStatus a, Id id)
        {
            return idOf(a) == (int)id;
        }

        public static bool operator !=(ConnectionStatus a, Id id)
        {
            return idOf(a) != (int)id;
        }

        public static bool operator ==(Id id, ConnectionStatus value)
        {
            return idOf(value) == (int)id;
        }

        public static bool operator !=(Id id, ConnectionStatus value)
        {
            return idOf(value) != (int)id;
        }

        /// <summary>
        /// Order follows the enum numbers, e.g. NOT_CONNECTED (0) &lt; CONNECTED (1) &lt;
        /// DISCONNECTING (2).
        /// </summary>
        public static bool operator <(ConnectionStatus a, ConnectionStatus compare)
        {
            return idOf(a) < idOf(compare);
        }

        public static bool operator <=(ConnectionStatus a, ConnectionStatus compare)
        {
            return !(idOf(a) > idOf(compare));
        }

        public static bool operator >(ConnectionStatus a, ConnectionStatus compare)
        {
            return idOf(a) > idOf(compare);
        }

        public static bool operator >=(ConnectionStatus a, ConnectionStatus compare)
        {
            return !(idOf(a) < idOf(compare));
        }

        public override bool Equals(object obj)
        {
            ConnectionStatus other = obj as ConnectionStatus;
            // Unlike ==, a null argument always gives false here, even when this instance is
            // unset.
            return !ReferenceEquals(other, null) && id == other.id;
        }

        public override int GetHashCode()
        {
            // Equal ids give equal hash codes, matching Equals.
            return id;
        }
    }
}
