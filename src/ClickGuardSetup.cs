/*
 * One-shot setup: gives child GuardPanel's Image the shared plane sprite, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickGuardSetup : MonoBehaviour {

  private void Awake ( ) {
    transform.Find ("GuardPanel").GetComponent <Image> ( ).sprite =
      GameSpriteProvider.GetPlane ( );
    Destroy (this);
  }

}
