/*
 * Cuts all shared UI sprites out of one atlas texture in Awake and hands them out through static
 * getters. Other setup scripts call these getters from their own Awake, so this Awake has to run
 * first. Before it runs, single getters return null and array getters return arrays of null
 * entries. Rects are in texture pixels, with the origin at the bottom-left as Sprite.Create
 * expects.
 */
using UnityEngine;

public class GameSpriteProvider : MonoBehaviour {

  [SerializeField]
  private Texture2D itsBaseTexture = null;

  /// <summary>
  /// The getters return these arrays themselves, not copies, so a change a caller makes to an
  /// element is seen by every other caller.
  /// </summary>
  private static Sprite [] itsButtonSprites = new Sprite [36];
  private static Sprite [] itsTabFrameSprites = new Sprite [5];
  private static Sprite [] itsSliderSprites = new Sprite [3];
  private static Sprite [] itsToggleSprites = new Sprite [2];
  private static Sprite [] itsCubeFaceNameSprites = new Sprite [4];

  private static Sprite itsDeadendSprite;
  private static Sprite itsUiFrameSprite;
  private static Sprite itsWinSizeLabelSprite;
  private static Sprite itsAudioLabelSprite;
  private static Sprite itsCubeFaceLabelSprite;
  private static Sprite itsTitleSprite;
  private static Sprite itsPlaneSprite;

  private void Awake ( ) {
    Vector2 tPivot = new Vector2 (0.5f, 0.5f);
    // A 12-pixel border on each side lets sliced Images stretch the middle while keeping the
    // corners. Only the sprites created with tBorder have it.
    Vector4 tBorder = new Vector4 (12, 12, 12, 12);
    float tPixelsPerUnit = 200;
    uint tExtrude = 0;
    SpriteMeshType tMeshType = SpriteMeshType.FullRect;
    Rect tRect = new Rect (1, 1, 60, 60);

    // Builds 36 button sprites in 9 columns of 4, each 60x60 on a 64-pixel pitch. Index is column
    // * 4 + row, with rows going downward. For example, index 13 is column 3, row 1: x = 450 + 192
    // = 642 and y = 194 - 64 = 130. Callers pass the first index of a column: 0, 4, 8 and so on.
    for (int j = 0; j < 9; ++ j) {
      tRect.x = 450 + j * 64;
      for (int i = 0; i < 4; ++ i) {
        tRect.y = 194 - i * 64;
        itsButtonSprites [j * 4 + i] = Sprite.Create (
          itsBaseTexture, tRect, tPivot, tPixelsPerUnit, tExtrude, tMeshType);
      }
    }

    tRect.width = 28;
    tRect.height = 28;
    tRect.y = 42;
    // Five 28x28 sliced frames sit side by side at x = 34, 66, 98, 130 and 162.
    for (int i = 0; i < 5; ++ i) {
      tRect.x = 34 + i * 32;
      itsTabFrameSprites [i] = Sprite.Create (
        itsBaseTexture, tRect, tPivot, tPixelsPerUnit, tExtrude, tMeshType,
        tBorder);
    }

    itsSliderSprites [0] = Sprite.Create (
      itsBaseTexture, new Rect (34, 2, 36, 36), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType, tBorder);
    // Slider entries 0 and 1 are the same sprite object.
    itsSliderSprites [1] = itsSliderSprites [0];
    itsSliderSprites [2] = Sprite.Create (
      itsBaseTexture, new Rect (76, 4, 32, 32), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);

    itsToggleSprites [0] = Sprite.Create (
      itsBaseTexture, new Rect (116, 4, 32, 32), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);
    itsToggleSprites [1] = Sprite.Create (
      itsBaseTexture, new Rect (164, 12, 16, 16), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);

    // Four 128x36 name plates form a 2x2 block: entries 0 and 1 on the lower row, 2 and 3 on the
    // row above.
    itsCubeFaceNameSprites [0] = Sprite.Create (
      itsBaseTexture, new Rect (192, 0, 128, 36), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);
    itsCubeFaceNameSprites [1] = Sprite.Create (
      itsBaseTexture, new Rect (320, 0, 128, 36), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);
    itsCubeFaceNameSprites [2] = Sprite.Create (
      itsBaseTexture, new Rect (192, 36, 128, 36), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);
    itsCubeFaceNameSprites [3] = Sprite.Create (
      itsBaseTexture, new Rect (320, 36, 128, 36), tPivot,
      tPixelsPerUnit, tExtrude, tMeshType);

    itsUiFrameSprite = Sprite.Create (
      itsBaseTexture, new Rect (2, 42, 28, 28), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType, tBorder);

    itsDeadendSprite = Sprite.Create (
      itsBaseTexture, new Rect (2, 106, 380, 60), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType);

    itsWinSizeLabelSprite = Sprite.Create (
      itsBaseTexture, new Rect (2, 74, 220, 28), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType);

    itsAudioLabelSprite = Sprite.Create (
      itsBaseTexture, new Rect (226, 74, 60, 28), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType);

    itsCubeFaceLabelSprite = Sprite.Create (
      itsBaseTexture, new Rect (292, 74, 120, 28), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType);

    itsTitleSprite = Sprite.Create (
      itsBaseTexture, new Rect (2, 174, 252, 80), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType);

    // A sliced 28x28 tile, reused by the guard panel, the fader, the help panel and the dead-end
    // cover.
    itsPlaneSprite = Sprite.Create (
      itsBaseTexture, new Rect (2, 2, 28, 28), tPivot, tPixelsPerUnit,
      tExtrude, tMeshType, tBorder);
  }

  public static Sprite [] GetButton ( ) {
    return itsButtonSprites;
  }

  public static Sprite [] GetTabFrame ( ) {
    return itsTabFrameSprites;
  }

  public static Sprite [] GetSlider ( ) {
    return itsSliderSprites;
  }

  public static Sprite [] GetToggle ( ) {
    return itsToggleSprites;
  }

  public static Sprite [] GetCubeFaceName ( ) {
    return itsCubeFaceNameSprites;
  }

  public static Sprite GetDeadend ( ) {
    return itsDeadendSprite;
  }

  public static Sprite GetUiFrame ( ) {
    return itsUiFrameSprite;
  }

  public static Sprite GetWinSizeLabel ( ) {
    return itsWinSizeLabelSprite;
  }

  public static Sprite GetAudioLabel ( ) {
    return itsAudioLabelSprite;
  }

  public static Sprite GetCubeFaceLabel ( ) {
    return itsCubeFaceLabelSprite;
  }

  public static Sprite GetTitle ( ) {
    return itsTitleSprite;
  }

  public static Sprite GetPlane ( ) {
    return itsPlaneSprite;
  }

}
