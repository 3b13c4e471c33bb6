/*
 * Shows at most one result image: index 0 to 2 for the three clear images, 3 for the dead-end
 * image, and -1 for none. SetResult swaps the visible image and, when asked, plays the matching
 * sound. A dead end also flashes a half-transparent cover that then fades out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResultDisplay : MonoBehaviour {

  [SerializeField]
  private Texture2D itsAlphaTexture = null;

  private GameObject [] itsResultImage = new GameObject [4];
  private GameObject itsDeadendCover;

  private int itsResult = -1;

  private void Awake ( ) {
    Texture2D tWhiteTexture;
    Sprite [] tResultSprite = new Sprite [3];
    Vector2 tPivot = new Vector2 (0.5f, 0.5f);
    float tPPU = 100.0f;
    SpriteMeshType tMeshType = SpriteMeshType.FullRect;

    tWhiteTexture = AlphaTextureUtil.MakeWhiteTexture (itsAlphaTexture);
    itsAlphaTexture = null;
    // Splits the alpha texture into three 512x170 strips from the top: sprite 0 at y = 342, 1 at
    // 171 and 2 at 0.
    tResultSprite [0] = Sprite.Create (tWhiteTexture,
                          new Rect (0, 342, 512, 170),
                                tPivot, tPPU, 0, tMeshType);
    tResultSprite [1] = Sprite.Create (tWhiteTexture,
                          new Rect (0, 171, 512, 170),
                                tPivot, tPPU, 0, tMeshType);
    tResultSprite [2] = Sprite.Create (tWhiteTexture,
                          new Rect (0, 0, 512, 170),
                                tPivot, tPPU, 0, tMeshType);

    Transform tPanel = transform;
    itsResultImage [0] = tPanel.Find ("ClearImage1").gameObject;
    itsResultImage [1] = tPanel.Find ("ClearImage2").gameObject;
    itsResultImage [2] = tPanel.Find ("ClearImage3").gameObject;
    itsResultImage [3] = tPanel.Find ("DeadendImage").gameObject;

    itsResultImage [0].GetComponent <Image> ( ).sprite = tResultSprite [0];
    itsResultImage [1].GetComponent <Image> ( ).sprite = tResultSprite [1];
    itsResultImage [2].GetComponent <Image> ( ).sprite = tResultSprite [2];

    itsDeadendCover = tPanel.Find ("DeadendCover").gameObject;
  }

  public void SetResult (int theResult, bool theAudioFlag) {
    // Repeating the current result does nothing, so its sound is not replayed.
    if (theResult != itsResult) {
      if (0 <= itsResult) {
        itsResultImage [itsResult].SetActive (false);
      }

      if (0 <= theResult) {
        itsResultImage [theResult].SetActive (true);

        if (theAudioFlag) {
          if (theResult < 3) {
            AudioClipPlayer.PlayClear ( );
          } else {
            AudioClipPlayer.PlayDeadend ( );
            StartCoroutine (DeadendSequence ( ));
          }
        }
      }

      itsResult = theResult;
    }
  }

  private IEnumerator DeadendSequence ( ) {
    Image tImage = itsDeadendCover.GetComponent <Image> ( );
    Color tColor = tImage.color;
    float tAlpha = 0.5f;
    tColor.a = tAlpha;
    tImage.color = tColor;

    itsDeadendCover.SetActive (true);
    yield return new WaitForSeconds (0.1f);

    while (0 < tAlpha) {
      // Alpha drops by 5 per second, so 0.5 fades out in about 0.1 s; at 60 fps each frame takes
      // about 0.083 off, about six frames. Mathf.Max keeps the last step from going negative.
      tAlpha -= Time.deltaTime * 5;
      tColor.a = Mathf.Max (tAlpha, 0);
      tImage.color = tColor;
      yield return null;
    }
    itsDeadendCover.SetActive (false);
  }

}
