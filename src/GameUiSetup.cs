/*
 * One-shot setup that assigns sprites to the canvas's dead-end image, its cover and the buttons,
 * then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUiSetup : MonoBehaviour {

  private void Awake ( ) {
    Transform tCanvas = transform;
    Sprite [] tButton = GameSpriteProvider.GetButton ( );

    tCanvas.Find ("DeadendImage").GetComponent <Image> ( ).sprite
      = GameSpriteProvider.GetDeadend ( );
    tCanvas.Find ("DeadendCover").GetComponent <Image> ( ).sprite
      = GameSpriteProvider.GetPlane ( );

    // Each offset is the first index of one 4-sprite column of GameSpriteProvider's button
    // sprites. Undo and Redo share column 12, and UndoAll and RedoAll share 16.
    tCanvas.Find ("QuitButton").SetupButtonS (tButton, 0);
    tCanvas.Find ("HelpButton").SetupButtonS (tButton, 4);
    tCanvas.Find ("StartButton").SetupButtonS (tButton, 8);
    tCanvas.Find ("UndoButton").SetupButtonS (tButton, 12);
    tCanvas.Find ("UndoAllButton").SetupButtonS (tButton, 16);
    tCanvas.Find ("RedoButton").SetupButtonS (tButton, 12);
    tCanvas.Find ("RedoAllButton").SetupButtonS (tButton, 16);
    tCanvas.Find ("SettingButton").SetupButtonS (tButton, 20);
    tCanvas.Find ("AudioButton").SetupButtonS (tButton, 24);
    tCanvas.Find ("WinSizeButton").SetupButtonS (tButton, 28);

    Destroy (this);
  }
}
