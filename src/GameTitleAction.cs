/*
 * Shows the title image and version text at startup, fades the version text to grey after a
 * minute, and moves and shrinks the title into place when MoveTitle is called. itsBusyCount links
 * the coroutines: VersionSequence and MoveTitleSequence each take one off. CleanupSequence
 * destroys the component only after both have finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameTitleAction : MonoBehaviour {

  /// <summary>
  /// Three units: one for each of the two animations, and one that CleanupSequence clears itself
  /// once the count falls to 1.
  /// </summary>
  private int itsBusyCount = 3;
  private RectTransform itsTitle;

  private readonly Vector2 itsStablePosition
                             = new Vector2 (-412.0f, 275.0f);
  private readonly float itsStableWidth = 126.0f;
  private readonly float itsStableHeight = 40.0f;

  private void Awake ( ) {
    itsTitle =
       (RectTransform) transform.Find ("TitleImage");
    itsTitle.GetComponent <Image> ( ).sprite = GameSpriteProvider.GetTitle ( );
    StartCoroutine (VersionSequence ( ));
    StartCoroutine (CleanupSequence ( ));
  }

  private IEnumerator VersionSequence ( ) {
    TextMeshProUGUI tVersionText =
               transform.Find ("VersionText").GetComponent <TextMeshProUGUI> ( );
    Color tBaseColor = tVersionText.color;
    Color tTargetColor = new Color (0.6f, 0.6f, 0.6f);
    float tRate;

    tVersionText.text = Application.version;

    yield return new WaitForSeconds (60.0f);
    float tStartTime = Time.time;
    while (true) {
      // The fade lasts 10 seconds in 0.2-second steps; 5 s in, tRate is 0.5 and the color is
      // halfway to grey.
      tRate = (Time.time - tStartTime) / 10.0f;
      if (tRate < 1.0f) {
        tVersionText.color =
          Color.Lerp (tBaseColor, tTargetColor, tRate);
      } else {
        tVersionText.color = tTargetColor;
        break;
      }
      yield return new WaitForSeconds (0.2f);
    }
    -- itsBusyCount;
  }

  public void MoveTitle ( ) {
    StartCoroutine (MoveTitleSequence ( ));
  }

  private IEnumerator MoveTitleSequence ( ) {
    Vector2 tStartPosition = itsTitle.GetPosition ( );
    float tStartWidth = itsTitle.GetSizeX ( );
    float tStartHeight = itsTitle.GetSizeY ( );
    float tStartTime = Time.time;
    float tRate;

    yield return null;
    while (true) {
      // Doubling the elapsed time makes the move take 0.5 s; at 0.25 s, tRate is 0.5.
      tRate = (Time.time - tStartTime) * 2.0f;
      if (tRate < 1.0f) {
        itsTitle.SetPosition (
          Vector2.Lerp (tStartPosition, itsStablePosition, tRate));
        itsTitle.SetSizeX (
          Mathf.Lerp (tStartWidth, itsStableWidth, tRate));
        itsTitle.SetSizeY (
          Mathf.Lerp (tStartHeight, itsStableHeight, tRate));
      } else {
        itsTitle.SetPosition (itsStablePosition);
        itsTitle.SetSizeX (itsStableWidth);
        itsTitle.SetSizeY (itsStableHeight);
        break;
      }
      yield return null;
    }
    -- itsBusyCount;
  }

  private IEnumerator CleanupSequence ( ) {
    // Waits just past the version text's 60-second delay, then polls once a second.
    yield return new WaitForSeconds (60.5f);
    while (0 < itsBusyCount) {
      if (itsBusyCount == 1) {
        itsBusyCount = 0;
      }
      yield return new WaitForSeconds (1.0f);
    }
    Destroy (this);
  }

}
