/*
 * Tag names shared by the game, so CompareTag checks and pool keys all use one spelling.
 */
using UnityEngine;

/* All tags used in the game are declarated here */
public class TagManager {
	
	public const string TAG_PLAYER = "Player";
	public const string TAG_PLANET = "Planet";
	public const string TAG_PLANET_ATMOSPHERE = "Atmosphere";
	public const string TAG_ASTEROID1 = "Asteroid1";
	public const string TAG_ASTEROID2 = "Asteroid2";
	public const string TAG_MAGIC_CRISTAL = "MagicCristal";
	public const string TAG_AD_SIGN = "AdSign";
	public const string TAG_ASTEROID_FX = "Asteroid_FX";
	public const string TAG_BACKGROUND = "Background";
	/// <summary>
	/// Trigger tag that SpawnCollector uses to send non-player objects back to the pool.
	/// </summary>
	public const string TAG_SPAWN_COLLECTOR = "SpawnCollector";
	public const string TAG_GAMEOVER_COLLECTOR = "GameOverCollector";
}
