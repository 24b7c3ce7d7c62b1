using UnityEngine;

/// <summary>
/// Flashes a UI element while enabled: the target is shown and hidden every flashTime seconds,
/// and shown again when flashing stops.
/// </summary>
public class FlashingUIElementScript : MonoBehaviour
{
    public float flashTime = 0.5f;
    public GameObject target;

    private float mElapsed;

    void OnEnable()
    {
        mElapsed = 0f;
    }

    void Update()
    {
        if (target == null || flashTime <= 0f)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        bool on = ((int)(mElapsed / flashTime)) % 2 == 0;
        if (target.activeSelf != on)
        {
            target.SetActive(on);
        }
    }

    void OnDisable()
    {
        if (target != null)
        {
            target.SetActive(true);
        }
    }
}
