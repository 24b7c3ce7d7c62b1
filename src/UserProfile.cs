/*
 * Holds a player's win/loss record, level, star counts and avatar. They are filled either from a
 * user_profile XML element or from a JSON token with different key names, and total games and win
 * rate are derived from them.
 */
using System.Xml;

using Newtonsoft.Json.Linq;

public class UserProfile {
	public int wins;
	public int losses;

	public int level;
	public int currentStars;
	public int totalStars;
	public int arenaTrophyStars;

	public string avatar;

	public UserProfile(string xml) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);

		// If the root element is not user_profile, node is null and every XmlUtils read returns
		// its default, so the profile is all zeros with a Scout avatar.
		XmlNode node = doc.SelectSingleNode("user_profile");

		this.wins = XmlUtils.GetIntAttr(node, "total_win", 0);
		this.losses = XmlUtils.GetIntAttr(node, "total_lose", 0);

		this.level = XmlUtils.GetIntAttr(node, "level", 0);
		this.currentStars = XmlUtils.GetIntAttr(node, "stars", 0);
		this.totalStars = XmlUtils.GetIntAttr(node, "total_stars", 0);
		this.arenaTrophyStars = XmlUtils.GetIntAttr(node, "arena_trophy_stars", 0);

		this.avatar = XmlUtils.GetXmlAttr(node, "current_avatar", "Scout");
	}

	public UserProfile(JToken data) {
		this.wins = data["wins"].Value<int>();
		this.losses = data["losses"].Value<int>();
		this.level = data["level"].Value<int>();
		this.currentStars = data["winsinlevel"].Value<int>();
		this.totalStars = data["winstonextlevel"].Value<int>();
		this.arenaTrophyStars = data["arenatrophystars"].Value<int>();
		this.avatar = data["avatar"].Value<string>();
	}

	public UserProfile() {
	}

	public int totalGames {
		get {
			return this.wins + this.losses;
		}
	}

	public float winPercentage {
		get {
			// A player with no games gets 0 instead of a division by zero; 3 wins and 1 loss gives
			// 0.75.
			if (this.wins + this.losses == 0) {
				return 0.0f;
			} else {
				return (float)this.wins / (float)(this.wins + this.losses);
			}
		}
	}
}
