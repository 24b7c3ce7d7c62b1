using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The fade between two levels (Resources prefabs/SMFadeTransition): it outlives the old scene,
/// loads screenId, and goes away when the new scene is in.
/// </summary>
public class SMTransition : MonoBehaviour
{
    public string screenId;
    public float fadeTime = 0.5f;

    IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);
        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(screenId);
        yield return null;
        yield return new WaitForSeconds(fadeTime);
        Destroy(gameObject);
    }
}
