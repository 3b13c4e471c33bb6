/*
 * One-shot setup: puts the plane sprite on this object's Image, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaderSpriteSetup : MonoBehaviour {

  private void Awake ( ) {
    GetComponent <Image> ( ).sprite = GameSpriteProvider.GetPlane ( );
    Destroy (this);
  }

}
