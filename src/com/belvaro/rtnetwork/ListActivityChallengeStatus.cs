/*
 * MenuGameItem parses "status" case-insensitively and falls back to pending.
 */
namespace com.belvaro.rtnetwork
{
    public enum ListActivityChallengeStatus
    {
        pending,
        accepted,
        rejected,
    }
}
