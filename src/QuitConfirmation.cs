/*
 * Shows or hides the quit confirmation panel.
 */
using UnityEngine;

public class QuitConfirmation : MonoBehaviour
{
	public GameObject panel;
	
	void Show()
	{
		panel.SetActive(true);
	}
	
	void Hide()
	{
		panel.SetActive(false);
	}
}
