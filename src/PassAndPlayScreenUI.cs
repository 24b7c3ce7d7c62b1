/*
 * Pass-and-play setup screen for the newer UI: it checks the two names, stores them in
 * PlayerPrefs, randomizes who moves first and loads the board, or shows a warning popup on invalid
 * input.
 */
using System;
using TMPro;
using UnityEngine;
using com.belvaro;

public class PassAndPlayScreenUI : ScreenHelper
{
	public TMP_InputField p1;
	public TMP_InputField p2;
	public SelectedExpansionsScriptUI expansions;
    public MessageBoxInputPopup warningBox;

    public void StartGame()
    {
        SoundEffectsController.Instance.PlayEffect(SoundEffectName.Click);
        if (this.p1.text.Length > 0 && this.p2.text.Length > 0 && this.p1.text != this.p2.text)
		{
            // Stored only after validation passes, so Start can restore the last names that
            // actually started a game.
            PlayerPrefs.SetString("PassAndPlay.P1", this.p1.text);
            PlayerPrefs.SetString("PassAndPlay.P2", this.p2.text);

            var expansions = this.expansions.GetSelectedExpansions();
			// UnityEngine.Random is named in full because System is also imported; 0 lets player
			// one go first, 1 swaps the order.
			if (UnityEngine.Random.Range (0, 2) == 0)
				AppUi.SetStartup (new BattleboardPassAndPlayHandler (this.p1.text, this.p2.text, expansions, SaveGameManager.PassPlay));
			else
				AppUi.SetStartup (new BattleboardPassAndPlayHandler (this.p2.text, this.p1.text, expansions, SaveGameManager.PassPlay));
			LoadGameboard();
		}
		else
        {
            this.warningBox.InitUI(
                "Name fields cannot be empty or the same!",
                "OK", qualenia.Functional.Option.None<string>(), MessageBoxInputPopupAnchor.CenterAnchor
                );
            // Yes only closes the popup; StartGame must be pressed again after the names are
            // corrected.
            warningBox.onYesClick = (o, e) => { this.warningBox.gameObject.SetActive(false); };
            warningBox.gameObject.SetActive(true);
        }
    }
    
    public void Start()
	{
        base.Start();
        // Falls back to "PlayerOne" and "PlayerTwo" until a game has been started once.
        this.p1.text = PlayerPrefs.GetString("PassAndPlay.P1", "PlayerOne");
        this.p2.text = PlayerPrefs.GetString("PassAndPlay.P2", "PlayerTwo");
    }
}
