/*
 * Enlarges five text fonts by the screen DPI over 160, never shrinking them. An unknown DPI,
 * reported as 0, counts as 160, which keeps the factor at 1.
 */
using UnityEngine;

public class GuiScaleUtil : MonoBehaviour {
	public GUIText guiTxScore;
	public GUIText guiTxHighScore;

	public GUIText guiFeedbackScore;

	public GUIText guiFinalScore;
	public GUIText guiHighScore;

	float DEFAULT_DPI = 160f;

	void Start() {
		guiTxScore.fontSize = NewFontSize(Mathf.Max(GetDPI() / DEFAULT_DPI, 1f), guiTxScore.fontSize);
		guiTxHighScore.fontSize = NewFontSize(Mathf.Max(GetDPI() / DEFAULT_DPI, 1f), guiTxHighScore.fontSize);

		guiFeedbackScore.fontSize = NewFontSize(Mathf.Max(GetDPI() / DEFAULT_DPI, 1f), guiFeedbackScore.fontSize);

		guiFinalScore.fontSize = NewFontSize(Mathf.Max(GetDPI() / DEFAULT_DPI, 1f), guiFinalScore.fontSize);
		guiHighScore.fontSize = NewFontSize(Mathf.Max(GetDPI() / DEFAULT_DPI, 1f), guiHighScore.fontSize);
	}

	float GetDPI() {
		return Screen.dpi == 0 ? DEFAULT_DPI : Screen.dpi;
	}

	int NewFontSize(float factor, int fontSize) {
		// The cast truncates: at 240 DPI the factor is 1.5, so size 15 becomes 22 rather than
		// 22.5.
		return (int) (factor * fontSize);
	}
}
