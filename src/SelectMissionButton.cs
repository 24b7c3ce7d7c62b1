/*
 * Mission button that shows as locked or unlocked depending on whether the prerequisite level for
 * the current difficulty is complete. A click starts the normal or the hard level. The difficulty
 * is read from the SelectDifficultyButton in the scene, and DifficultyChanged reapplies the images
 * when it changes.
 */
using UnityEngine;

public class SelectMissionButton : GuiImageButton {
	public string normalLevel;
	public string normalLevelPrereq;
	public string hardLevel;
	public string hardLevelPrereq;
	public string ReturnLevel;
	public Texture2D unlockImage;
	public Texture2D unlockImageHover;
	public Texture2D lockImage;
	
	public bool IsNormalMode
	{
		get
		{
			SelectDifficultyButton sel = (SelectDifficultyButton)UnityEngine.Object.FindObjectOfType(typeof(SelectDifficultyButton));
			return sel.normalMode;
		}
	}
	
	public bool HasPrereq
	{
		get
		{
			var prereq = IsNormalMode ? normalLevelPrereq : hardLevelPrereq;
			
			// An empty prerequisite name leaves the mission unlocked.
			if (prereq.Length == 0) 
				return true;
			
			return LevelManager.IsLevelComplete(prereq);
		}
	}
	
	public void Start()
	{
		if (HasPrereq)
		{
			image = unlockImage;
			HoverImage = unlockImageHover;
		}
		else
		{
			image = lockImage;
			// A locked button uses the same image for hover, so hovering shows no change.
			HoverImage = lockImage;
		}
		
		ApplyImage();
	}
	
	public void DifficultyChanged()
	{
		if (HasPrereq)
		{
			image = unlockImage;
			HoverImage = unlockImageHover;
		}
		else
		{
			image = lockImage;
			HoverImage = lockImage;
		}
		
		ApplyImage();
	}
	
	protected override void HandleButtonClick()
	{
		if (!HasPrereq) return;
		
		if (IsNormalMode)
		{
			MissionIntroScreen.InitLevel = normalLevel;
		}
		else
		{
			MissionIntroScreen.InitLevel = hardLevel;
		}
		
		AppUi.ReturnLevel = ReturnLevel;
		target.SendMessage("LoadMenu", "MissionIntro");
	}
}
