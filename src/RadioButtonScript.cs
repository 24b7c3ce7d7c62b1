/*
 * Radio group for the legacy GUI: selecting an index restyles each button, optionally saves the
 * index in PlayerPrefs and raises OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class RadioButtonScript : GuiElement
{
	public GuiButton[] radios;
	public UnityEvent OnClick;
	public int SelectedIndex;
	public string PrefName;
	
	public string selectedStyle = "button_selected";
	public string deselectedStyle = "button_deselected";
	
	/// <summary>
	/// Restores the saved index when PrefName is set, otherwise selects 0; PlayerPrefs.GetInt
	/// returns 0 for a missing key.
	/// </summary>
	public void Start()
	{
		if (!string.IsNullOrEmpty(PrefName))
			Select(PlayerPrefs.GetInt(PrefName).ToString());
		else
			Select("0");
	}
	
	public void Select(string idxstr)
	{
		// Takes the index as a string so buttons can pass it as text; a non-numeric string makes
		// Convert.ToInt32 throw, and an out-of-range index leaves every button deselected.
		var i = Convert.ToInt32(idxstr);
		this.SelectedIndex = i;
		for (var j = 0; j < radios.Length; j++)
			radios[j].guiStyleName = j == i ? this.selectedStyle : this.deselectedStyle;
		
		if (!string.IsNullOrEmpty(PrefName))
		{
			PlayerPrefs.SetInt(PrefName, SelectedIndex);
			PlayerPrefs.Save();
		}
		
		// Raised on every Select, including the one from Start.
		this.OnClick.Invoke();
	}
}
