/*
 * Fades the attached Camera's background colour to a target over a given time using a coroutine. A
 * new call during a fade stops the running coroutine and starts over from whatever intermediate
 * colour the camera shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraBackgroundFader : MonoBehaviour {
	
	//フェード関連
   	private bool itsBusyFlag;

	//--------------------------------------------------------
	/// <summary>
	/// 単色にフェードで変化
	/// </summary>
	public void FadeColor( Color theTargetColor, float theFadeTime ){
        // StopAllCoroutines ends the fade in progress; the flag stays true because a new fade
        // takes its place.
        if( itsBusyFlag ){
            StopAllCoroutines();
        }
        else{
            itsBusyFlag = true;
        }

        // Fade times of 0.02 s or less set the colour at once without a coroutine.
        if( 0.02f < theFadeTime ){
            StartCoroutine( FadeSequence( theTargetColor, theFadeTime ) );
        }
        else{
            this.GetComponent<Camera>().backgroundColor = theTargetColor;
        }
	}

	/// <summary>
	/// フェードシーケンス
	/// </summary>
	private IEnumerator FadeSequence( Color theTargetColor, float theFadeTime ){
		Camera myCamera = GetComponent<Camera>();
        Color myStartColor = myCamera.backgroundColor;
        // The start time is taken before the two skipped frames, so those frames count toward the
        // elapsed time.
        float myStartTime = Time.time;

		yield return null;
        yield return null;

		while( true ){
            yield return null;
            float myTimeCount = Time.time - myStartTime;
            if( myTimeCount < theFadeTime ){
                myCamera.backgroundColor = Color.Lerp( myStartColor, theTargetColor, myTimeCount / theFadeTime );
            }
            else{
                break;
            }
        }

        // Setting the exact target after the loop covers the last partial step that the Lerp never
        // reaches.
        myCamera.backgroundColor = theTargetColor;
		itsBusyFlag = false;
    }
}
