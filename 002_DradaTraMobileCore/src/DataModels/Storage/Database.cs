/*
 * Stores a three-part version number and orders versions by Major, then Minor, then Revision.
 */
using System;
using SQLite;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class Database : IComparable<Database>
    {
        public Database()
        {
        }

        public Database(int major, int minor, int revision)
        {
            Major = major;
            Minor = minor;
            Revision = revision;
        }

        public int Major { get; set; }

        public int Minor { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// Compares one field at a time and returns the first non-zero result. For example, 2.0.0
        /// against 1.9.9 stops at Major and returns 1. other must not be null.
        /// </summary>
        public int CompareTo(Database other)
        {
            var majorComparison = Major.CompareTo(other.Major);
            if (majorComparison != 0)
            {
                return majorComparison;
            }

            var minorComparison = Minor.CompareTo(other.Minor);
            if (minorComparison != 0)
            {
                return minorComparison;
            }

            return Revision.CompareTo(other.Revision);
        }

        /// <summary>
        /// True only when CompareTo returns exactly 1. Equal versions give false for both this
        /// operator and the less-than operator.
        /// </summary>
        public static bool operator >(Database d1, Database d2)
        {
            return d1.CompareTo(d2) == 1;
        }

        public static bool operator <(Database d1, Database d2)
        {
            return d1.CompareTo(d2) == -1;
        }
    }
}
