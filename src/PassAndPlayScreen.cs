/*
 * Legacy pass-and-play setup: it checks two player names, chooses a random first player, registers
 * a startup handler and loads the game board.
 */
using UnityEngine;

public class PassAndPlayScreen : StartMenuScreen
{
	public GuiTextField p1;
	public GuiTextField p2;
	public GuiButton resumeBtn;
	public SelectedExpansionsScript2 expansions;
	public GameObject warningBox;

	public void StartGame()
	{
		// Both names must be non-empty and different; otherwise the warning box is shown and
		// nothing starts.
		if(this.p1.text.Length > 0 && this.p2.text.Length > 0 && this.p1.text != this.p2.text)
		{
			this.p1.SavePrefs();
			this.p2.SavePrefs();
			var expansions = this.expansions.GetSelectedExpansions();
			// Random.Range with int bounds excludes the maximum, so 0 or 1 with equal chance
			// decides who goes first.
			if (Random.Range (0, 2) == 0)
				AppUi.SetStartup (new BattleboardPassAndPlayHandler (this.p1.text, this.p2.text, expansions, SaveGameManager.PassPlay));
			else
				AppUi.SetStartup (new BattleboardPassAndPlayHandler (this.p2.text, this.p1.text, expansions, SaveGameManager.PassPlay));
			LoadGameboard();
		}
		else
			this.warningBox.SetActive(true);
	}

	private void WarningOk()
	{
		this.warningBox.SetActive(false);
	}

	public void Swap()
	{
		var temp = p1.text;
		this.p1.text = this.p2.text;
		this.p2.text = temp;
	}

	public void Start()
	{
		base.Start();
	}

	public void ResumeGame()
	{
		LoadGameboard();
	}
}
