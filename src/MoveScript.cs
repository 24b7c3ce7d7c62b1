/*
 * Moves and spins the object each frame at fixed per-second rates. After dieAfter seconds, it
 * checks once a second whether the object has left the main camera's viewport. It destroys the
 * object waitAfterInvisible seconds after the first time it is seen outside.
 */
using System.Collections;
using UnityEngine;

public class MoveScript : MonoBehaviour
{
	public Vector3 velocity;
	public Vector3 rotation;
	public float dieAfter;
	public float waitAfterInvisible;

	// Use this for initialization
	private void Start()
	{
		StartCoroutine(CheckDie());
	}

	// Update is called once per frame
	private void Update()
	{
		transform.position += (velocity * Time.deltaTime);
		transform.Rotate(rotation * Time.deltaTime);
	}

	private IEnumerator CheckDie()
	{
		yield return new WaitForSeconds(dieAfter);
		while (true)
		{
			yield return new WaitForSeconds(1.0f);
			var viewportPoint = Camera.main.WorldToViewportPoint(transform.position);
			// The viewport runs from 0 to 1 on each axis, so any value outside that range means
			// the object is off screen.
			if (viewportPoint.x < 0 || viewportPoint.x > 1 ||
			    viewportPoint.y < 0 || viewportPoint.y > 1)
			{
				yield return new WaitForSeconds(waitAfterInvisible);
				Destroy(gameObject);
				yield return null;
			}
		}
	}
}
