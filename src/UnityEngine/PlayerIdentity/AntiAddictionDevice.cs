/*
 * The device record the player-limit service client in AntiAddictionEntity.cs keeps and sends with
 * its login and timing requests. Nothing in the game reads or fills it, so it has no fields.
 */
namespace UnityEngine.PlayerIdentity
{
    internal class AntiAddictionDevice
    {
    }
}
