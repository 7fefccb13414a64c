/*
 * Wraps a connection type identifier, LOCALHOST (0) or HARDWIRE (1), as an object compared and
 * ordered by its integer value. An instance built without an argument holds a negative sentinel
 * that isValid reports as unset, and setId can replace it later. Each operator turns a null
 * reference into that sentinel first, so null equals an unset instance and both order before
 * LOCALHOST. A static table maps each type identifier to a string.
 */
using System.Collections.Generic;

namespace alohacom
{
    public partial class ConnectionType
    {
        public enum Id
        {
            LOCALHOST = 0,
            HARDWIRE
        };

        /// <summary>
        /// Negative, so it cannot clash with any enum value and sorts below them all.
        /// </summary>
        private const int INVALID_ID = -1234567;

        public static SortedList<Id, string> p;

        private int id;

        public ConnectionType()
        {
            id = INVALID_ID;
        }

        public ConnectionType(Id id)
        {
            this.id = (int)id;
        }

        public static implicit operator ConnectionType(Id id)
        {
            return new ConnectionType(id);
        }

        public bool isValid()
        {
            return id != INVALID_ID;
        }

        public void setId(Id id)
        {
            this.id = (int)id;
        }

        private static int idOf(ConnectionType type)
        {
            // A null reference reads as the sentinel, so either operand of a comparison may be
            // null without throwing.
            return ReferenceEquals(type, null) ? INVALID_ID : type.id;
        }

        public static bool operator ==(ConnectionType a, ConnectionType compare)
        {
            return idOf(a) == idOf(compare);
        }

        public static bool operator !=(ConnectionType a, ConnectionType compare)
        {
            return idOf(a) != idOf(compare);
        }

        public static bool operator ==(ConnectionType a, Id id)
        {
            return idOf(a) == (int)id;
        }

        public static bool operator !=(ConnectionType a, Id id)
        {
            return idOf(a) != (int)id;
        }

        public static bool operator ==(Id id, ConnectionType value)
        {
            return idOf(value) == (int)id;
        }

        public static bool operator !=(Id id, ConnectionType value)
        {
            return idOf(value) != (int)id;
        }

        public static bool operator <(ConnectionType a, ConnectionType compare)
        {
            return idOf(a) < idOf(compare);
        }

        public static bool operator <=(ConnectionType a, ConnectionType compare)
        {
            // Written as not-greater, which for integers gives the same result as <=; e.g.
            // LOCALHOST <= HARDWIRE is true since 0 > 1 is false.
            return !(idOf(a) > idOf(compare));
        }

        public static bool operator >(ConnectionType a, ConnectionType compare)
        {
            return idOf(a) > idOf(compare);
        }

        public static bool operator >=(ConnectionType a, ConnectionType compare)
        {
            return !(idOf(a) < idOf(compare));
        }

        public override bool Equals(object obj)
        {
            ConnectionType other = obj as ConnectionType;
            // Returns false for null or a non-ConnectionType argument, while == with null can be
            // true for an unset instance.
            return !ReferenceEquals(other, null) && id == other.id;
        }

        public override int GetHashCode()
        {
            return id;
        }
    }
}
