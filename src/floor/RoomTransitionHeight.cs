/*
 * Each height is its own bit, so [Flags] lets several combine.
 */
using System;

namespace floor
{
    [Flags]
    public enum RoomTransitionHeight
    {
        Low = 1,
        MedLow = 2,
        MedHigh = 4,
        High = 8
    }
}
