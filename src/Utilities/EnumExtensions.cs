/*
 * Tests whether two enum values share any set bit, by comparing them as ints.
 */
using System;

namespace Utilities
{
    public static class EnumExtensions
    {
        public static bool FlagSet(this Enum value, Enum flag)
            => ((int)(object)value & (int)(object)flag) != 0;
    }
}
