/*
 * The structured class of an Error of the player identity client. Nothing in the game sets or
 * tests a class, so the enum names none.
 */
namespace UnityEngine.PlayerIdentity
{
    public enum ErrorClass
    {
    }
}
