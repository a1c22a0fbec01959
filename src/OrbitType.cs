/*
 * Whether a celestial body's orbit angle grows (setting) or shrinks (rising) with the time of day.
 */
public enum OrbitType
{
    IsSetting,
    IsRising
}
