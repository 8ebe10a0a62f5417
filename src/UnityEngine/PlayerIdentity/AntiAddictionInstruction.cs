/*
 * One instruction of the lists the player-limit service's login and timing answers carry (see
 * AntiAddictionEntity.cs). Nothing in the game reads one, so it has no fields.
 */
namespace UnityEngine.PlayerIdentity
{
    internal class AntiAddictionInstruction
    {
    }
}
