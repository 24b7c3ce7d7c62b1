/*
 * A default or unset value of this enum is none, since none comes first.
 */
namespace com.belvaro
{
    public enum SoundEffectName
    {
        none,
        Click,
        ElevatorDing
    }
}
