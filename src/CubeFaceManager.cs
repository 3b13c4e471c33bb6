/*
 * Picks the texture shown on 36 cube-face materials, builds it by combining a base texture with an
 * alpha texture, and keeps the choice in PlayerPrefs. SetFaceMaterial starts everything: it takes
 * the materials, restores the saved index and enables keyboard cycling in Update. While settings
 * are open, Update stays idle, toggles choose through SetCubeFace, and CloseSetting saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class CubeFaceManager : MonoBehaviour {

  [SerializeField]
  private Texture2D[] itsBaseTextures = null;
  [SerializeField]
  private Texture2D[] itsAlphaTextures = null;
  [SerializeField]
  private Vector2Int[] itsTextureTable = null;

  [SerializeField]
  private Toggle[] itsUiToggle = null;

  private Material[] itsFaceMaterial = null;
  private Texture2D itsFaceTexture = null;
  private UiToggleSwitcher[] itsToggleSwitcher;

  /// <summary>
  /// Starts at -1 so the first SetFaceTexture call always builds a texture.
  /// </summary>
  private int itsTextureIndex = -1;
  private int itsTextureCount;
  private int itsToggleCount;

  private readonly string itsPrefsKey = "UserPrefs_CubeFace";

  private bool itsActiveFlag;
  private bool itsSettingFlag;

  private void Awake ( ) {
    itsToggleCount = itsUiToggle.Length;
    itsToggleSwitcher = new UiToggleSwitcher [itsToggleCount];
    for (int i = 0; i < itsToggleCount; ++ i) {
        itsToggleSwitcher [i] =
          itsUiToggle [i].GetComponent <UiToggleSwitcher> ( );
    }
  }

  private void Update ( ) {
    if (itsActiveFlag && ! itsSettingFlag &&
        Input.GetButtonDown ("Face") && ! Input.GetButton ("void")) {
      // Wraps around the table; with 4 entries, index 3 goes to (3 + 1) % 4 = 0.
      SetFaceTexture ((itsTextureIndex + 1) % itsTextureCount);
      PlayerPrefs.SetInt (itsPrefsKey, itsTextureIndex);
    }
  }

  public void SetFaceMaterial (Material [] theFaceMaterial) {
    int tTextureIndex = PlayerPrefs.GetInt (itsPrefsKey, 0);

    itsFaceMaterial = theFaceMaterial;

    itsTextureCount = itsTextureTable.Length;
    // A stored index outside 0..count-1 is replaced by 0, in PlayerPrefs as well.
    if (0 <= tTextureIndex && tTextureIndex < itsTextureCount) {
      SetFaceTexture (tTextureIndex);
    } else {
      PlayerPrefs.SetInt (itsPrefsKey, 0);
      SetFaceTexture (0);
    }
    itsActiveFlag = true;
  }

  private void SetFaceTexture (int theTextureIndex) {
    if (theTextureIndex != itsTextureIndex) {
      itsTextureIndex = theTextureIndex;
      MakeFaceTexture ( );
      // The array given to SetFaceMaterial must hold at least 36 materials.
      for (int i = 0; i < 36; ++ i) {
        itsFaceMaterial [i].mainTexture = itsFaceTexture;
      }
    }
  }

  private void MakeFaceTexture ( ) {
    Vector2Int tPair = itsTextureTable [itsTextureIndex];
    itsFaceTexture = AlphaTextureUtil.ApplyAlpha (
                       itsBaseTextures [tPair.x], itsAlphaTextures [tPair.y]);
  }

  public void OpenSetting ( ) {
    itsSettingFlag = true;
    SetToggles ( );
  }

  public void CloseSetting ( ) {
    PlayerPrefs.SetInt (itsPrefsKey, itsTextureIndex);
    itsSettingFlag = false;
  }

  public void SetCubeFace (int theIndex) {
    if (theIndex != itsTextureIndex) {
      SetFaceTexture (theIndex);
      SetToggles ( );
    }
  }

  private void SetToggles ( ) {
    for (int i = 0; i < itsToggleCount; ++ i) {
      // The selected toggle shows as on and cannot be clicked; WithoutNotify keeps this refresh
      // from firing change events.
      itsUiToggle [i].SetIsOnWithoutNotify (i == itsTextureIndex);
      itsToggleSwitcher [i].SetInteractable (i != itsTextureIndex);
    }
  }

}
