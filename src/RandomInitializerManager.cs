using UnityEngine;

/// <summary>
/// Seeds the board's decorations (the starfield), so a game always looks the same.
/// </summary>
public class RandomInitializerManager : MonoBehaviour
{
    public int seed;

    public void Initialize(int value)
    {
        seed = value;
    }
}
