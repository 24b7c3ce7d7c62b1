/*
 * Plays a scene that reveals queued rewards one at a time. Before the scene starts, Setup parses a
 * comma-separated list of type|details pairs into a static queue, and Start tells the server the
 * rewards were dismissed. Each reward runs SetNextReward, fades its item in, waits for the timer
 * or a dismiss click, fades it out and moves on. When the queue is empty or an entry fails,
 * EndScene clears the queue and leaves the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;
using qualenia.math;

using com.belvaro;
using com.belvaro.sts.EventBroker;

public class VaultAnimController : MonoBehaviour {
	/// <summary>
	/// Static flag read by EndScene: when set, the scene swaps to LeaguesScreen; otherwise it only
	/// pops.
	/// </summary>
	public static bool exitToRaidsScene = false;

	private class Reward {
		public VaultAnimController.RewardType type;
		public string details;

		public Reward(VaultAnimController.RewardType t, string d) {
			this.type = t;
			this.details = d;
		}

		/// <summary>
		/// "Credits|500,Trophy|trophyTwoStar" gives a credits reward and then a trophy reward, with
		/// types matched regardless of case. An entry without exactly one pipe, or with an unknown
		/// type, throws and aborts the whole list; an empty input is one empty entry and throws as
		/// well.
		/// </summary>
		public static List<Reward> Deserialize(string v) {
			IEnumerable<string> rewardsRaw = v.Split(new char[] { ',' });

			return rewardsRaw.Aggregate(ImmutableList<Reward>.Empty, (l, s) => {
				string[] parts = s.Split(new char[] { '|' });
				if (parts.Length != 2) {
					throw new Exception($"Unable to deserialize reward string '{s}': too many pipes");
				}

				switch (parts.First().ToLower()) {
					case "avatar":
						return l.Add(new Reward(RewardType.Avatar, parts.Last()));

					case "foilcard":
						return l.Add(new Reward(RewardType.FoilCard, parts.Last()));

					case "credits":
						return l.Add(new Reward(RewardType.Credits, parts.Last()));

					case "trophy":
						return l.Add(new Reward(RewardType.Trophy, parts.Last()));

					default:
						throw new Exception($"Reward string '{s}' has unknown type");
				}
			}).ToList();
		}
	}

	private enum RewardType { Avatar, FoilCard, Credits, Trophy }

	[SerializeField] private VaultAnimItem avatar = null;
	[SerializeField] private VaultAnimItem foilCard = null;
	[SerializeField] private VaultAnimItem credits = null;
	[SerializeField] private VaultAnimItem trophy = null;
	[SerializeField] private Animator animator = null;

	public float fadeTime = 1.0f;
	public float waitTime = 3.0f;

	private VaultAnimItem current = null;
	private CancellableCoroutine waitRoutine = null;

	public Button dismissButton = null;

	public UiNavManager navManager;

	private static List<Reward> rewards = null;
	private static string setupError = null;

	public Texture trophyBronze;
	public Texture trophySilver;
	public Texture trophyGold;

	public SpecialEffectsMap cosmeticMap;

	public WwwCall dismissCall;

	public static void Setup(string rewardList) {
		QualeniaLogger.Log($"Received Rewards:\n{rewardList}");
		// A parse failure is stored in setupError instead of being thrown, and rewards keeps its
		// old value; Start then logs the error and ends the scene.
		try {
			rewards = Reward.Deserialize(rewardList);
		} catch (System.Exception e) {
			setupError = e.Message;
		}
	}

	public void Start() {
		if (setupError != null) {
			QualeniaLogger.LogError(setupError);
			// Cleared so the next scene load does not fail on an old error.
			setupError = null;
			this.EndScene();
			return;
		}

		this.StartCoroutine(DismissRewards());
	}

	private IEnumerator DismissRewards() {
		WwwRun run = new WwwRun(dismissCall.Generate());
		yield return dismissCall.RunWww(run);
		// A failed call is only logged, and the scene carries on.
		if (!run.IsGood) {
			QualeniaLogger.LogError("Did not dismiss rewards on server!");
		}
	}

	public void Show() {
		this.StartCoroutine(this.ShowAndWait());
	}

	public IEnumerator ShowAndWait() {
		yield return this.current.Show(this.fadeTime);
		this.StartWait();
	}

	public IEnumerator Hide() {
		yield return this.current.Hide(this.fadeTime);
		this.ShowNext();
	}

	public void ShowNext() {
		if (this.IsNextReward()) {
			this.SetNextReward();
			this.Show();
		} else {
			this.EndScene();
		}
	}

	public void StartWait() {
		this.waitRoutine = CancellableCoroutine.Start(this.waitRoutine, this, this.Wait);
		// The dismiss button is enabled from the end of a fade-in until Dismiss.
		this.dismissButton.interactable = true;
	}

	public IEnumerator Wait(CancellableCoroutine r) {
		yield return new WaitForSeconds(this.waitTime);

		// If a click dismissed the item first, this routine is cancelled, so the timer does not
		// hide the item a second time.
		if (r.IsCancelled) {
			yield break;
		}

		this.Dismiss();
	}

	public void Dismiss() {
		if (waitRoutine != null && !waitRoutine.IsCancelled) {
			waitRoutine.Cancel();
		}

		this.StartCoroutine(Hide());

		this.dismissButton.interactable = false;
	}

	public bool IsNextReward() {
		return rewards.Count > 0;
	}

	public void SetNextReward() {
		try {
			// Reads the head without removing it; it is removed only after its item is set up, so
			// a failure leaves it in place until EndScene clears the list.
			Reward reward = rewards.FirstOrDefault();
			switch (reward.type) {
				case RewardType.Avatar:
					this.current = this.avatar;
					this.current.text.text = $"New Avatar Unlocked!\n{reward.details}";
					// The texture arrives later and goes to the avatar item.
					TextureLoader.Instance.LoadTextureAsyn("avatar/" + reward.details.ToLower(), reward.details, (tex2D) => {
						(this.avatar as VaultAnimImage).image.texture = tex2D;
					});
					break;

				case RewardType.Credits:
					this.current = this.credits;
					this.current.text.text = $"You received\n{reward.details} credits!";
					(this.current as VaultAnimCredits).number.text = reward.details;
					break;

				case RewardType.FoilCard:
					this.current = this.foilCard;
					// The details may carry a colon suffix: only the text before the first colon
					// is shown and used as the bundle texture name, while the full string is the
					// cosmetic key.
					this.current.text.text = $"New Foil Card!\n{reward.details.Split(new char[] { ':' }).FirstOrDefault() ?? string.Empty}";
					Material card;
					if (this.cosmeticMap.HasMaterial(reward.details)) {
						card = this.cosmeticMap.GetMaterial(reward.details);
					} else {
						// A copy of the default material, so setting its texture leaves the shared
						// default unchanged.
						card = new Material(this.cosmeticMap.DefaultMaterial);
						Texture2D texture = BundleManager.Instance.LoadAsset<Texture2D>("hires", reward.details.Split(new char[] { ':' }).FirstOrDefault() ?? string.Empty);
						card.mainTexture = texture;
					}
					(this.current as VaultAnimCard).cardRenderer.material = card;

					OnlineInfoManager.Instance.AddCosmeticToCache(new SpecialEffect(SpecialEffectType.FoilCard, reward.details, 1));
					break;

				case RewardType.Trophy:
					this.current = this.trophy;
					switch (reward.details.ToLower()) {
						case "trophyonestar":
							this.current.text.text = "You received\na 1-star trophy!";
							(this.current as VaultAnimImage).image.texture = this.trophyBronze;
							break;
						case "trophytwostar":
							this.current.text.text = "You received\na 2-star trophy!";
							(this.current as VaultAnimImage).image.texture = this.trophySilver;
							break;
						case "trophythreestar":
							this.current.text.text = "You received\na 3-star trophy!";
							(this.current as VaultAnimImage).image.texture = this.trophyGold;
							break;
						default:
							throw new Exception("Unknown trophy type");
					}
					break;

				default:
					throw new Exception("Unknown reward type");
			}
			rewards.RemoveAt(0);
		} catch (Exception e) {
			QualeniaLogger.LogException(e);
			this.EndScene();
		}
	}

	public void EndScene() {
		// rewards is null if Setup never parsed a list.
		if (VaultAnimController.rewards != null) {
			VaultAnimController.rewards.Clear();
		}

		if (exitToRaidsScene) {
			this.navManager.PopAndPushScreen("LeaguesScreen", new Hashtable(), 1);
		} else {
			this.navManager.PopScreen();
		}
	}
}
