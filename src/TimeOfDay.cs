/*
 * The four groups of background objects BGPaletteManager switches between.
 */
public enum TimeOfDay
{
    Dawn,
    Day,
    Dusk,
    Night
}
