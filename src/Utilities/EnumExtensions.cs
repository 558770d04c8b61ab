/*
 * Tests whether two enum values share any set bit, by comparing them as ints.
 */
using System;

namespace Utilities
{
    public static class EnumExtensions
    {
        public static bool FlagSet(this Enum f, Enum g)
            => ((int)(object)f & (int)(object)g) != 0;
    }
}
