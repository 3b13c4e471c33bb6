/*
 * Runs a four-page help panel that opens and closes behind a fade. Awake dresses the panel with
 * shared sprites and hooks PageMove to the tab buttons. The page images are cut from
 * itsAlphaTexture only on the first open, while the screen is faded out. Opening and closing each
 * chain fade out, panel change and fade in, passing the next step to GlobalFader as the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpManager : MonoBehaviour {

  [SerializeField]
  private Texture2D itsAlphaTexture = null;
  [SerializeField]
  private UiButtonSwitcher itsCloseButton = null;

  private GameObject itsPanel;
  private Image itsContent;
  /// <summary>
  /// Null until the first OpenHelpStep1; until then, PageMove only records the page.
  /// </summary>
  private Sprite [] itsHelpContents = null;

  private int itsCurrentPage;

  private readonly float itsFadeTime = 0.25f;
  private readonly Color itsFadeColor
    = new Color (0.0f, 98.0f / 255.0f, 0.0f, 1.0f);

  private void Awake ( ) {
    Transform tPanel = transform.Find ("HelpPanel");
    Sprite [] tTabFrame = GameSpriteProvider.GetTabFrame ( );

    itsPanel = tPanel.gameObject;

    tPanel.GetComponent <Image> ( ).sprite
      = GameSpriteProvider.GetPlane ( );
    tPanel.Find ("HelpFrame").GetComponent <Image> ( ).sprite
      = GameSpriteProvider.GetUiFrame ( );
    tPanel.Find ("PageButton1").SetupButtonS (tTabFrame, 0);
    tPanel.Find ("PageButton2").SetupButtonS (tTabFrame, 0);
    tPanel.Find ("PageButton3").SetupButtonS (tTabFrame, 0);
    tPanel.Find ("PageButton4").SetupButtonS (tTabFrame, 0);
    tPanel.Find ("CloseButton")
      .SetupButtonS (GameSpriteProvider.GetButton ( ), 32);
    itsContent = tPanel.Find ("HelpContent").GetComponent <Image> ( );

    GetComponent <UiTabButton> ( ).SetDelegate (PageMove);
  }

  private void PageMove (int thePage) {
    itsCurrentPage = thePage;
    if (itsHelpContents != null) {
      itsContent.sprite = itsHelpContents [thePage];
    }
  }

  private void MakeSprites ( ) {
    Texture2D tWhiteTexture;
    Vector2 tPivot = new Vector2 (0.5f, 0.5f);
    float tPPU = 100.0f;
    uint tExtrude = 0;
    SpriteMeshType tMeshType = SpriteMeshType.FullRect;

    itsHelpContents = new Sprite [4];

    tWhiteTexture = AlphaTextureUtil.MakeWhiteTexture (itsAlphaTexture);
    // The reference is dropped after use. MakeSprites runs once, since OpenHelpStep1 calls it only
    // while itsHelpContents is null.
    itsAlphaTexture = null;

    Rect tRect = new Rect (0, 1536, 900, 512);
    // Pages are 900x512 bands stacked from the top: page 0 at y = 1536, then 1024, 512 and 0.
    for (int i = 0; i < 4; ++ i) {
      tRect.y = 1536 - i * 512;
      itsHelpContents [i] = Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
    }
    // Shows whichever page a tab picked before the sprites existed.
    itsContent.sprite = itsHelpContents [itsCurrentPage];

    Transform tPanel = transform.Find ("HelpPanel");
    // The column at x = 902 holds the labels: a tall help label, then 60-pixel page labels
    // stepping down by 64 from y = 1984.
    tRect = new Rect (902, 0, 120, 512);
    tPanel.Find ("HelpLabel").GetComponent <Image> ( ).sprite =
      Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
    tRect = new Rect (902, 1984, 120, 60);
    tPanel.Find ("PageLabel1").GetComponent <Image> ( ).sprite =
      Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
    tRect = new Rect (902, 1920, 120, 60);
    tPanel.Find ("PageLabel2").GetComponent <Image> ( ).sprite =
      Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
    tRect = new Rect (902, 1856, 120, 60);
    tPanel.Find ("PageLabel3").GetComponent <Image> ( ).sprite =
      Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
    tRect = new Rect (902, 1792, 120, 60);
    tPanel.Find ("PageLabel4").GetComponent <Image> ( ).sprite =
      Sprite.Create (
        tWhiteTexture, tRect, tPivot, tPPU, tExtrude, tMeshType);
  }

  public void OpenHelp ( ) {
    GlobalFader.FadeOut (itsFadeTime, itsFadeColor, OpenHelpStep1);
  }

  private void OpenHelpStep1 ( ) {
    // verifies whether it is the first at the program start
    if (itsHelpContents == null) {
      MakeSprites ( );
    }
    itsPanel.SetActive (true);

    GlobalFader.FadeIn (itsFadeTime, OpenHelpStep2);
  }

  private void OpenHelpStep2 ( ) {
    // The close button stays disabled until this last open step runs.
    itsCloseButton.SetInteractable (true);
  }

  public void CloseHelp ( ) {
    // Disabled first so a second click cannot start another close during the fades.
    itsCloseButton.SetInteractable (false);

    GlobalFader.FadeOut (itsFadeTime, itsFadeColor, CloseHelpStep1);
  }

  private void CloseHelpStep1 ( ) {
    itsPanel.SetActive (false);

    GlobalFader.FadeIn (itsFadeTime, null);
  }

}
