/*
 * Whether an enemy dragon turns during a flight pattern step, and which way.
 */
public enum Turning
{
    None,
    Clockwise,
    CounterClockwise
}
