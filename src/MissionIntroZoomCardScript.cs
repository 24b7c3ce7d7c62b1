/*
 * Shows one card full-size over the mission intro, with a cancel plane behind it. ViewCard turns
 * both on and DismissZoom turns both off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityExtensions;
using com.belvaro;

public class MissionIntroZoomCardScript : MonoBehaviour
{

	public GuiImage cardImage;
	public GuiButton cancelPlane;

	// Use this for initialization
	void Start()
	{
		cardImage.enabled = false;
		cancelPlane.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void ViewCard(GameCardDef def)
	{
		// Landscape cards are turned 90 degrees, and each orientation uses its own fixed aspect
		// ratio.
		cardImage.rotation = def.IsLandscape ? 90f : 0f;
		cardImage.aspectWidthRatio = def.IsLandscape ? 1.408f : 0.71f;
		Texture2D t = BundleManager.Instance.LoadAsset<Texture2D>("hires", def.name);
		cardImage.texture = t.ToGuiTexture();
		cardImage.enabled = true;
		cancelPlane.enabled = true;
	}

	public void DismissZoom()
	{
		cardImage.enabled = false;
		cancelPlane.enabled = false;
	}
}
