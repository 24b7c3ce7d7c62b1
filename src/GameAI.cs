/*
 * Holds the game, player and authority threshold the AI reads.
 */
using UnityEngine;


public class GameAI : MonoBehaviour {

	public GameState game;
	public GamePlayer player;
	public int ScrapCardAuthorityThreshold = 19;
}
