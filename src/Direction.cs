/*
 * The way an enemy dragon faces at the start of a flight pattern step.
 */
public enum Direction
{
    Up,
    Left,
    Down,
    Right
}
