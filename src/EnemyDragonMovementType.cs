/*
 * How an enemy dragon moves: straight ahead on its flight pattern, homing in on the player, or
 * pacing the player as a boss.
 */
public enum EnemyDragonMovementType
{
    Forward,
    FollowPlayer,
    Boss
}
