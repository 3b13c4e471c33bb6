/*
 * Plays the AudioSource on the same object with volume fades, using a phase that goes OFF, START,
 * ON, STOP and back to OFF. PlayAudio from OFF starts playback and PlaySequence, and from STOP it
 * turns a fade-out back into a fade-in. StopAudio from START or ON begins a fade-out. The single
 * PlaySequence coroutine moves itsVolumeRate each frame, stops playback when the rate reaches 0,
 * and reports each detected loop to the callback from SetLoopSignal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ボリューム変化が可能なループ可能な音出し
/// </summary>
public class LoopAudio : MonoBehaviour {

    private AudioSource itsAudioSource;
	private float itsBaseVolume;
	private float itsVolumeRate;
	private float itsVolumeSpeed;
	private enumLoopAudioPhase itsPhase;
    private enum enumLoopAudioPhase {
        OFF,
        START,
        ON,
        STOP,
    }
    private bool isActive;

    private System.Action<int> itsLoopSignal;       //ループ毎のシグナル

	//音源の取得
	private void Start(){
		itsAudioSource = this.GetComponent<AudioSource>();
		// Volumes are computed as base × rate, so the inspector volume is the ceiling for every
		// fade.
		itsBaseVolume = itsAudioSource.volume;		//安全のため最初に音量は取得
	}

	/// <summary>
	/// ループ音出し
	/// </summary>
	public void PlayAudio( float theDelay ){

		switch( itsPhase ){
			case enumLoopAudioPhase.OFF:{
				itsPhase = enumLoopAudioPhase.START;

				//音量変更速度をセット
				if( 0 < theDelay ){
					itsVolumeRate = 0;
					// Speed is 1/delay, so a delay of 0.25 gives 4 per second and a 0.25 s
					// fade-in.
					itsVolumeSpeed = 1 / theDelay;
				}
				else{
					itsVolumeRate = 1;
					itsVolumeSpeed = 1;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;

				//再生シーケンス
				StartCoroutine( "PlaySequence" );
				break;
			}
			//ストップ時ならモードのみ復活
			case enumLoopAudioPhase.STOP:{
				itsPhase = enumLoopAudioPhase.START;

				//音量変更速度をセット
				if( 0 < theDelay ){
					// The current rate is kept, so the fade-in resumes from the present volume on
					// the coroutine that is already running.
					itsVolumeSpeed = 1 / theDelay;
				}
				else{
					itsVolumeRate = 1;
					itsVolumeSpeed = 1;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
			}
		}
	}

	/// <summary>
	/// ループ音を止める
	/// </summary>
	public void StopAudio( float theDelay ){
		// Calls while OFF or already STOP are ignored.
		switch( itsPhase ){
			case enumLoopAudioPhase.START:
			case enumLoopAudioPhase.ON:{
				itsPhase = enumLoopAudioPhase.STOP;
				
				//音量変更速度をセット
				if( 0 < theDelay ){
					itsVolumeSpeed = 1 / theDelay;
				}
				else{
					// With no delay the rate drops to 0 at once and the coroutine stops playback
					// on its next step.
					itsVolumeRate = 0;
					itsVolumeSpeed = 1;
				}
				break;
			}
		}
	}

	/// <summary>
	/// 再生シーケンス
	/// </summary>
	private IEnumerator PlaySequence(){
        int myLoopCount = 0;
        int myCurrentTime = 0;

		//再生開始
		itsAudioSource.Play();
		isActive = true;
		while( isActive ){

			//音量制御
			switch( itsPhase ){
				// In ON the volume is left as it is.
				case enumLoopAudioPhase.START:{
					itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
					if( 1 < itsVolumeRate ){
						itsVolumeRate = 1;
						itsPhase = enumLoopAudioPhase.ON;
					}
					itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
					break;
				}
				//フェードアウトし0で終了
				case enumLoopAudioPhase.STOP:{
					itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
					if( itsVolumeRate < 0 ){
						itsVolumeRate = 0;
						// When isActive clears, the loop exits without yielding, so playback stops
						// in the same frame.
						isActive = false;
					}
					itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
					break;
				}
			}

            //停止チェック
			if( isActive ){
                //サンプル位置が戻ったらループとして検出
                int myTimeSamples = itsAudioSource.timeSamples;
                // A drop in timeSamples means the clip wrapped to its start; the count passed to
                // the callback starts at 1.
                if( myTimeSamples < myCurrentTime ){
                    myLoopCount += 1;
				    if( itsLoopSignal != null ){
                    	itsLoopSignal( myLoopCount );
				    }
                }
                myCurrentTime = myTimeSamples;

			    yield return null;
			}
		}

		//再生停止
		itsAudioSource.Stop();
		// OFF is set only after the coroutine ends, so PlayAudio during a fade-out never starts a
		// second PlaySequence.
		itsPhase = enumLoopAudioPhase.OFF;
	}

    /// <summary>
    /// ループ毎に送信されるシグナルを登録する
    /// </summary>
    public void SetLoopSignal( System.Action<int> theLoopSignal ){
        itsLoopSignal = theLoopSignal;
    }
}
