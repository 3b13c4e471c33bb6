/*
 * Plays one-shot sound effects through a single AudioSource, exposed as static methods so any
 * script can start a sound without holding a reference. Awake puts the component and its sibling
 * AudioSource into static fields. Each Play method pairs one Inspector-assigned clip with its own
 * volume. Awake must run before any Play call, and an AudioSource must sit on the same GameObject.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour {

  /// <summary>
  /// Each clip has a matching volume field, passed as the PlayOneShot volume scale; the 0
  /// initializer leaves a sound silent unless the Inspector sets a value.
  /// </summary>
  [SerializeField]
  private AudioClip itsPileClip = null;
  [SerializeField]
  private float itsPileVolume = 0;

  [SerializeField]
  private AudioClip itsBlockClip = null;
  [SerializeField]
  private float itsBlockVolume = 0;

  [SerializeField]
  private AudioClip itsFreeClip = null;
  [SerializeField]
  private float itsFreeVolume = 0;

  [SerializeField]
  private AudioClip itsRemoveClip = null;
  [SerializeField]
  private float itsRemoveVolume = 0;

  [SerializeField]
  private AudioClip itsUndoClip = null;
  [SerializeField]
  private float itsUndoVolume = 0;

  [SerializeField]
  private AudioClip itsRedoClip = null;
  [SerializeField]
  private float itsRedoVolume = 0;

  [SerializeField]
  private AudioClip itsClearClip = null;
  [SerializeField]
  private float itsClearVolume = 0;

  [SerializeField]
  private AudioClip itsDeadendClip = null;
  [SerializeField]
  private float itsDeadendVolume = 0;

  [SerializeField]
  private AudioClip itsOpeningClip = null;
  [SerializeField]
  private float itsOpeningVolume = 0;

  [SerializeField]
  private AudioClip itsBeepClip = null;
  [SerializeField]
  private float itsBeepVolume = 0;

  /// <summary>
  /// Every static Play method reads these two fields; if several AudioClipPlayer components wake,
  /// the last Awake overwrites both.
  /// </summary>
  private static AudioClipPlayer itsPlayerInstance = null;
  private static AudioSource itsAudio = null;

  private void Awake ( ) {
    itsPlayerInstance = this;
    itsAudio = GetComponent <AudioSource> ( );
  }

  /// <summary>
  /// PlayOneShot mixes each call over any sound already playing on the same source, so rapid
  /// repeats overlap instead of cutting each other off.
  /// </summary>
  public static void PlayPile ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsPileClip,
                          itsPlayerInstance.itsPileVolume);
  }

  public static void PlayBlock ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsBlockClip,
                          itsPlayerInstance.itsBlockVolume);
  }

  public static void PlayFree ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsFreeClip,
                          itsPlayerInstance.itsFreeVolume);
  }

  public static void PlayRemove ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsRemoveClip,
                          itsPlayerInstance.itsRemoveVolume);
  }

  public static void PlayUndo ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsUndoClip,
                          itsPlayerInstance.itsUndoVolume);
  }

  public static void PlayRedo ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsRedoClip,
                          itsPlayerInstance.itsRedoVolume);
  }

  public static void PlayClear ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsClearClip,
                          itsPlayerInstance.itsClearVolume);
  }

  public static void PlayDeadend ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsDeadendClip,
                          itsPlayerInstance.itsDeadendVolume);
  }

  public static void PlayOpening ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsOpeningClip,
                          itsPlayerInstance.itsOpeningVolume);
  }

  public static void PlayBeep ( ) {
    itsAudio.PlayOneShot (itsPlayerInstance.itsBeepClip,
                          itsPlayerInstance.itsBeepVolume);
  }

}
