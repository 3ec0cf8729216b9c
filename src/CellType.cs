using System;

/// <summary>
/// Each value is a bit of its own. A track cell is TRACK with its direction bits, and
/// TRACK_COUNTERCLOCKWISE, added to it; sprite names are "CELL_" plus the name.
/// </summary>
[Flags]
public enum CellType
{
    DEFAULT = 1,
    TRACK = 2,
    TRACK_UPWARD = 4,
    TRACK_DOWNWARD = 8,
    TRACK_LEFTWARD = 16,
    TRACK_RIGHTWARD = 32,
    TRACK_COUNTERCLOCKWISE = 64,
}
