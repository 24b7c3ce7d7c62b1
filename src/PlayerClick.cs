using UnityEngine;

/// <summary>
/// A player's panel: avatar, name, authority ("?" for a stealth player) and cards to discard.
/// </summary>
public class PlayerClick : MonoBehaviour
{
    public string playerName;
    public string avatar;
    public string authority;
    public int discard;
    public bool glow;

    public void GlowOn()
    {
        glow = true;
    }

    public void GlowOff()
    {
        glow = false;
    }

    public void ZoomGlow()
    {
    }

    public void SetAuthority(int value, bool stealth)
    {
        authority = stealth ? "?" : value.ToString();
    }

    public void SetName(string value)
    {
        playerName = value;
    }

    public void SetAvatar(string value)
    {
        avatar = value;
    }

    public void SetDiscard(int value)
    {
        discard = value;
    }
}
