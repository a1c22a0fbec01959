/*
 * The game's areas, in the order StageManager holds its stages; EndLevelCoin indexes its sprites
 * with (int)currentArea. East is last: only the results screen's phrases name it.
 */
public enum Area
{
    Forest,
    Vista,
    Chase,
    City,
    Space,
    SolarSystem,
    TheAfter,
    East
}
