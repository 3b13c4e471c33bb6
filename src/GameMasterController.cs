/*
 * Drives the application's opening and quit. After the global fade it plays the opening, moves the
 * title, enables the buttons and mouse clicks, then opens the game field. Quit is accepted only in
 * RUN: it disables the buttons, closes the field, fades to black and quits.
 */
using UnityEngine;

public class GameMasterController : MonoBehaviour {

    enum enumGamePhase {
        INIT,
        OPENING,
        RUN,
        ENDING,
        QUIT
    }

	[SerializeField] private GameFieldController itsGameField;
	[SerializeField] private GameTitleAction itsGameTitle;
	[SerializeField] private UiButtonSwitcher itsQuitButton;
	[SerializeField] private UiButtonSwitcher itsHelpButton;
	[SerializeField] private UiButtonSwitcher itsSettingButton;
	[SerializeField] private UiButtonSwitcher itsAudioButton;
	[SerializeField] private UiButtonSwitcher itsWinSizeButton;
	[SerializeField] private CameraBackgroundFader itsBackgroundFader;

	private enumGamePhase itsPhase;

    private void Awake() {
		itsPhase = enumGamePhase.OPENING;
		GlobalFader.SetStartAction(0.5f, () => OpeningStart(), () => StartCoroutine(OpeningSequence()));
	}

	private void OpeningStart() {
		AudioClipPlayer.PlayOpening();
		itsBackgroundFader.FadeColor(new Color32(153, 170, 153, 255), 0.5f);
	}

	private System.Collections.IEnumerator OpeningSequence() {
		yield return new WaitForSeconds(0.1f);
		itsGameTitle.MoveTitle();
		yield return new WaitForSeconds(0.6f);
		GetComponent<MouseClickDispatcher>().SetActive(true);
		itsQuitButton.SetInteractable(true);
		itsHelpButton.SetInteractable(true);
		itsSettingButton.SetInteractable(true);
		itsAudioButton.SetInteractable(true);
		itsWinSizeButton.SetInteractable(true);
		itsPhase = enumGamePhase.RUN;
		itsGameField.OpenGame();
	}

	public void CommandQuit() {
		// Switching to ENDING makes any further quit commands do nothing.
		if (itsPhase == enumGamePhase.RUN) {
			itsPhase = enumGamePhase.ENDING;
			StartCoroutine(QuitSequence1());
		}
	}

	private System.Collections.IEnumerator QuitSequence1() {
		yield return null;
		itsQuitButton.SetInteractable(false);
		itsHelpButton.SetInteractable(false);
		itsSettingButton.SetInteractable(false);
		itsAudioButton.SetInteractable(false);
		itsWinSizeButton.SetInteractable(false);
		yield return null;
		itsGameField.CloseGame();
		yield return new WaitForSeconds(0.1f);
		GlobalFader.FadeOut(0.5f, () => StartCoroutine(QuitSequence2()));
		itsBackgroundFader.FadeColor(Color.black, 0.5f);
	}

	private System.Collections.IEnumerator QuitSequence2() {
		yield return new WaitForSeconds(0.2f);
		itsPhase = enumGamePhase.QUIT;
		// Application.Quit has no effect in the editor, so there the quit is only printed.
		if (Application.isEditor) {
			print("QUIT");
		} else {
			Application.Quit();
		}
	}
}
