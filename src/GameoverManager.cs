/*
 * Shows the last score saved by GameplayManager.GameOver, or 0 if none exists.
 */
using UnityEngine;

public class GameoverManager : MonoBehaviour {
	public GUIText guiTxScore;

	void Start() {
		guiTxScore.text = "" + PlayerPrefs.GetInt("lastScore", 0);
	}
}
