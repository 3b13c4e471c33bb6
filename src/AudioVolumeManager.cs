/*
 * Keeps a volume position in 0..1000 on a logarithmic scale and applies it to the global
 * AudioListener.volume. Awake loads the position from PlayerPrefs under itsPrefsKey, or uses the
 * default, and applies it. SetVolumePosition changes and applies it, and SavePrefs writes it back
 * only when called.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour {
    
	[ SerializeField ] private string itsPrefsKey = null;
	[ SerializeField ] private int itsDefaultPosition = 0;
	private int itsCurrentPosition;
	
	private void Awake(){

		// An empty key turns off both loading here and saving in SavePrefs.
		if( 0 < itsPrefsKey.Length ){
			itsCurrentPosition = Mathf.Clamp( PlayerPrefs.GetInt( itsPrefsKey, itsDefaultPosition ), 0, 1000 );
		}
		else{
			itsCurrentPosition = Mathf.Clamp( itsDefaultPosition, 0, 1000 );
		}

		SetAudioVolume( itsCurrentPosition );
	}

	/// <summary>
	/// 位置を設定して音量を変更
	/// </summary>
	public void SetVolumePosition( int thePosition ){
		itsCurrentPosition = Mathf.Clamp( thePosition, 0, 1000 );
		SetAudioVolume( itsCurrentPosition );
	}
	
	/// <summary>
	/// リニア値から位置に変換
	/// </summary>
	public int LinearToPosition( float theLinearPosition ){
		// Inverse of SetAudioVolume: linear 1 gives log101(101)*1000 = 1000 and linear 0 gives 0;
		// the result is not clamped.
		return( Mathf.RoundToInt( Mathf.Log( theLinearPosition * 100 + 1, 101 ) * 1000 ) );
	}

	/// <summary>
	/// 現在位置を返す
	/// </summary>
	public int RefVolumePosition(){ return( itsCurrentPosition ); }

	/// <summary>
	/// PlayerPrefs情報を保存
	/// </summary>
	public void SavePrefs(){
		if( 0 < itsPrefsKey.Length ){
			PlayerPrefs.SetInt( itsPrefsKey, itsCurrentPosition );
		}
	}
	
	/// <summary>
	/// 音声ボリューム反映
	/// </summary>
	private void SetAudioVolume( int thePosition ){
		// Maps position p to (101^(p/1000) - 1)/100, so 0 gives 0, 1000 gives 1, and 500 gives
		// (√101 - 1)/100 ≈ 0.09.
		AudioListener.volume = Mathf.Clamp01( ( Mathf.Pow( 101, thePosition * 0.001f ) - 1 ) / 100.0f );
	}
}
