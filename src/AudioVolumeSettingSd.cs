/*
 * Connects a UI slider to the AudioVolumeManager on the same GameObject and plays a looping test
 * sound through LoopAudio while the user drags. Start copies the stored position into the slider
 * and label, and SetOperationAvail gates input. ChangeAudioVolume, the slider callback, sets a
 * target and starts AudioTestSequence once. That coroutine eases the applied volume toward the
 * target, then saves the prefs and fades the sound out after the mouse is released and the target
 * is reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AudioVolumeSettingSd : MonoBehaviour {

	[ SerializeField ] private Slider itsAudioVolumeSlider;
	[ SerializeField ] private bool isSelfAvail = false;
	[ SerializeField ] private TextProxy itsAudioVolumeDisplay;

    private AudioVolumeManager itsAudioVolumeManager;
    private LoopAudio itsLoopAudio;
	private float itsTargetPosition;
	private float itsCurrentPosition;
	private bool isOperationAvail = false;
	private bool isAudioTestOn = false;

    private void Awake(){
        itsAudioVolumeManager = this.GetComponent<AudioVolumeManager>();
        itsLoopAudio = this.GetComponent<LoopAudio>();
	}
	
	private void Start(){
		itsTargetPosition = itsAudioVolumeManager.RefVolumePosition();
		itsCurrentPosition = itsTargetPosition;
		itsAudioVolumeSlider.SetValueWithoutNotify( itsCurrentPosition );
        // The label shows position / 10 with no decimals, so 735 shows as about 74.
        itsAudioVolumeDisplay.text = ( itsCurrentPosition / 10f ).ToString( "N0" );
        SetOperationAvail( isSelfAvail );
  	}
	
	/// <summary>
	/// 操作可能設定
	/// </summary>
	public void SetOperationAvail( bool theValue ){
		isOperationAvail = theValue;
		itsAudioVolumeSlider.interactable = theValue;
	}

	/// <summary>
	/// 音量の変更
	/// </summary>
	public void ChangeAudioVolume( float theValue ){
		if( isOperationAvail ){
			// isAudioTestOn keeps a second test coroutine from starting while one is still
			// running.
			if( !isAudioTestOn ){
				itsLoopAudio.PlayAudio( 0.25f );
				isAudioTestOn = true;
				StartCoroutine( "AudioTestSequence" );
			}

			// Only the target changes here; the applied volume catches up inside
			// AudioTestSequence.
			itsTargetPosition = theValue;
            itsAudioVolumeDisplay.text = Mathf.RoundToInt( theValue / 10f ).ToString();
		}
	}

	/// <summary>
	/// オーディオテストシーケンス
	/// </summary>
	private IEnumerator AudioTestSequence(){

		//ターゲット位置にスライドし続ける
		while( Input.GetMouseButton( 0 ) || itsTargetPosition != itsCurrentPosition ){

			//ターゲット位置になるまで近づける
			if( itsTargetPosition != itsCurrentPosition ){
				// The position moves 4000 units per second, so a full 0..1000 sweep takes 0.25 s,
				// and it is snapped to the target instead of overshooting.
				if( itsTargetPosition < itsCurrentPosition ){
					itsCurrentPosition -= 4000f * Time.deltaTime;
					if( itsCurrentPosition < itsTargetPosition ){
						itsCurrentPosition = itsTargetPosition;
					}
				}
				else{
					itsCurrentPosition += 4000f * Time.deltaTime;
					if( itsTargetPosition < itsCurrentPosition ){
						itsCurrentPosition = itsTargetPosition;
					}
				}

				// The manager clamps the rounded position to 0..1000 and applies it to the
				// listener.
				itsAudioVolumeManager.SetVolumePosition( Mathf.RoundToInt( itsCurrentPosition ) );
			}

			yield return null;
		}

		// After a short pause, the final position is saved and the loop fades out over 0.5 s.
		yield return new WaitForSeconds( 0.1f );

		//データの保存
		itsAudioVolumeManager.SavePrefs();

		// Cleared before stopping, so the next slider change starts a new test sequence.
		isAudioTestOn = false;
		itsLoopAudio.StopAudio( 0.5f );
	}
}
