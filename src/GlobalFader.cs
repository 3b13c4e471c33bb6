/*
 * Shows a full-screen Image overlay that fades the scene in and out, driven by static methods
 * through the single instance in itsInstance. A static phase value gates every call: Awake makes
 * the overlay opaque (AWAKE), Start moves to DELAY and runs OpeningSequence, which either fades
 * in, if SetStartAction gave a non-negative time, or stays covered in CLOSE. FadeIn and FadeColor
 * need CLOSE and FadeOut needs OPEN; a denied call prints a message and runs its callback at once.
 * Each finished fade runs the stored done callback once. OnDestroy resets the phase and pending
 * callbacks, but the default colour is kept.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GlobalFader : MonoBehaviour {

    [ SerializeField ] private float itsDelayTime;
    private Image itsImage;
    private BoxCollider2D itsCollider;

	private static GlobalFader itsInstance;
	private static bool itsDefaultColorFlag = false;
	private static Color itsDefaultColor;
	/// <summary>
	/// -1 means no automatic fade-in when the overlay opens; SetStartAction sets it.
	/// </summary>
	private static float itsStartFadeInTime = -1;
    private static bool itsQuickStartFlag = false;

    private enum enumFaderPhase {
        INIT,
        AWAKE,
        DELAY,
        CLOSE,
        OPEN,
        FADEIN,
        FADEOUT,
        FADECOLOR,
    }
	/// <summary>
	/// Phase checks use &lt;, &lt;= and ==, so the enum's declaration order matters.
	/// </summary>
	private static enumFaderPhase itsPhase = enumFaderPhase.INIT;
    private static Color itsFadeColor;
    private static float itsFadeSpeed;
    private static System.Action itsOpenSignal;		//開く時のシグナル
    private static System.Action itsDoneSignal;		//終了シグナル
		
	//--------------------------------------------------------
	//初期化
	private void Awake(){

		itsInstance = this;
		itsImage = GetComponent<Image>();
		itsCollider = GetComponent<BoxCollider2D>();
		// The default colour is captured from the first instance's Image only; later instances
		// reuse it.
		if( !itsDefaultColorFlag ){
			itsDefaultColor = itsImage.color;
			itsDefaultColorFlag = true;
		}

		//フェードイン開始
		Color myColor = itsDefaultColor;
		myColor.a = 1;
		itsImage.color = myColor;
		itsImage.enabled = true;
		// The collider is optional; when present it is switched on while the overlay covers the
		// screen.
		if( itsCollider ){
			itsCollider.enabled = true;
		}
        itsPhase = enumFaderPhase.AWAKE;
	}

    //開いた直後のスタート処理
	private void Start(){
        itsPhase = enumFaderPhase.DELAY;
		StartCoroutine( OpeningSequence() );
	}

    private IEnumerator OpeningSequence(){

        // A quick start or a delay under 0.02 s waits only one frame.
        if( itsQuickStartFlag || itsDelayTime < 0.02f ){
            yield return null;
        }
        else{
            yield return new WaitForSeconds( itsDelayTime );
        }

		//開く時にシグナルを送信して消去
		if( itsOpenSignal != null ){
			itsOpenSignal();
			itsOpenSignal = null;
		}

		//事前フェードアウト済みかどうか
		if( 0 <= itsStartFadeInTime ){
			// The time is clamped to 0.1..10 s and turned into a rate; for example, 0.5 s gives a
			// speed of 2 and a fade lasting 0.5 s.
			itsFadeSpeed = 1 / Mathf.Clamp( itsStartFadeInTime, 0.1f, 10.0f );
			itsPhase = enumFaderPhase.FADEIN;
			itsInstance.StartCoroutine( itsInstance.FadeInSequence() );
		}
		else{
			itsPhase = enumFaderPhase.CLOSE;
			// Without a start fade the overlay stays opaque in CLOSE, and any registered done
			// callback still runs.
			SendDoneSignal();
		}
    }

	//--------------------------------------------------------
	/// <summary>
	/// フェードインさせます
	/// </summary>
	public static void FadeIn( float theFadeTime, System.Action theDoneSignal ){

		// Fading in is only allowed from the fully covered CLOSE phase.
		if( itsPhase == enumFaderPhase.CLOSE ){
            itsFadeSpeed = 1 / Mathf.Clamp( theFadeTime, 0.1f, 10.0f );
            itsDoneSignal = theDoneSignal;
			itsPhase = enumFaderPhase.FADEIN;
			itsInstance.StartCoroutine( itsInstance.FadeInSequence() );
		}
		else{
			print( "GlobalFader: FadeIn denied" );
			if( theDoneSignal != null ){
				theDoneSignal();
			}
		}
	}

	/// <summary>
	/// フェードシーケンス
	/// </summary>
	private IEnumerator FadeInSequence(){
		Color myColor = itsImage.color;
		// Alpha counts down from 1 after two skipped frames; Max keeps the last step from going
		// below 0.
		float myTime = 1;

		yield return null;
        yield return null;

		while( 0 < myTime ){
			myTime -= itsFadeSpeed * Time.deltaTime;
			myColor.a = Mathf.Max( myTime, 0 );
			itsImage.color = myColor;
			yield return null;
		}

		//終了
		itsImage.enabled = false;
		if( itsCollider ){
			itsCollider.enabled = false;
		}
		// OPEN is set only after the Image and collider are disabled, so FadeOut can then be
		// accepted.
		itsPhase = enumFaderPhase.OPEN;
		SendDoneSignal();
	}

	//--------------------------------------------------------
	/// <summary>
	/// 指定色フェードアウトさせます。
	/// </summary>
	public static void FadeOut( float theFadeTime, System.Action theDoneSignal ){
		// Uses the default colour captured in Awake or set by SetDefaultColor.
		FadeOut( theFadeTime, itsDefaultColor, theDoneSignal );
	}

	public static void FadeOut( float theFadeTime, Color theTargetColor, System.Action theDoneSignal ){

		if( itsPhase == enumFaderPhase.OPEN ){
			itsFadeColor = theTargetColor;
			itsFadeSpeed = 1 / Mathf.Clamp( theFadeTime, 0.1f, 10.0f );
			itsDoneSignal = theDoneSignal;
			itsPhase = enumFaderPhase.FADEOUT;
			itsInstance.StartCoroutine( itsInstance.FadeOutSequence() );
		}
		else{
			print( "GlobalFader: FadeOut denied" );
			if( theDoneSignal != null ){
				theDoneSignal();
			}
		}
	}

	private IEnumerator FadeOutSequence(){
		// Only the target's RGB is used; alpha is rebuilt from 0 to 1 as myTime rises.
		Color myColor = itsFadeColor;
		float myTime = 0;

		//操作不能化
		if( itsCollider ){
			itsCollider.enabled = true;
		}

		yield return null;
        yield return null;

		//フェード開始
		itsImage.enabled = true;
		while( myTime < 1 ){
			myTime += itsFadeSpeed * Time.deltaTime;
			myColor.a = Mathf.Min( myTime, 1 );
			itsImage.color = myColor;
			yield return null;
		}

		//終了
		itsPhase = enumFaderPhase.CLOSE;
		SendDoneSignal();
	}

	//--------------------------------------------------------
	/// <summary>
	/// フェードで指定色に変更
	/// </summary>
	public static void FadeColor( float theFadeTime, Color theTargetColor, System.Action theDoneSignal ){

		if( itsPhase == enumFaderPhase.CLOSE ){
			itsFadeColor = theTargetColor;
			itsFadeSpeed = 1 / Mathf.Clamp( theFadeTime, 0.1f, 10.0f );
			itsDoneSignal = theDoneSignal;
			itsPhase = enumFaderPhase.FADECOLOR;
			itsInstance.StartCoroutine( itsInstance.FadeColorSequence() );
		}
		else{
			print( "GlobalFader: FadeColor denied" );
			if( theDoneSignal != null ){
				theDoneSignal();
			}
		}
	}

	/// <summary>
	/// フェードシーケンス
	/// </summary>
	private IEnumerator FadeColorSequence(){
		// Starts from the overlay's current colour, alpha included; Color.Lerp clamps the rate, so
		// an overshoot ends exactly on the target.
		Color myBaseColor = itsImage.color;
		float myRate = 0;

		yield return null;
        yield return null;

		while( myRate < 1 ){
			myRate += itsFadeSpeed * Time.deltaTime;
			itsImage.color = Color.Lerp( myBaseColor, itsFadeColor, myRate );
			yield return null;
		}

		//終了
		itsPhase = enumFaderPhase.CLOSE;
		SendDoneSignal();
	}

	//--------------------------------------------------------
    //終了シグナルを送信して消します。
	private void SendDoneSignal(){
		if( itsDoneSignal != null ){
            // The callback is cleared before it runs, so a callback that starts another fade can
            // store its own done callback without it being wiped.
            System.Action myCallbackAction = itsDoneSignal;
			itsDoneSignal = null;
			myCallbackAction();
		}
	}

	/// <summary>
	/// デフォルトカラーの設定
	/// </summary>
	public static void SetDefaultColor( Color theColor ){
		itsDefaultColor = theColor;
		itsDefaultColorFlag = true;
		// The Image is recoloured only before the opening fade starts (INIT, AWAKE or DELAY) and
		// only when an instance exists.
		if( itsPhase <= enumFaderPhase.DELAY && itsInstance ){
			itsInstance.itsImage.color = itsDefaultColor;
		}
	}

	/// <summary>
	/// フェードスタートの設定(開く時のシグナルもしくは何もしない処理と終了時のシグナルを登録)
	/// </summary>
	public static void SetStartAction( float theFadeTime, System.Action theOpenSignal, System.Action theDoneSignal ){
        // Accepted only before the fader's Start runs (phase INIT or AWAKE); later calls are
        // ignored.
        if( itsPhase < enumFaderPhase.DELAY ){
            itsStartFadeInTime = theFadeTime;
            itsOpenSignal = theOpenSignal;
            itsDoneSignal = theDoneSignal;
        }
    }

	/// <summary>
	/// Same as above without an open callback; a quick start also skips the inspector delay.
	/// </summary>
	public static void SetStartAction( float theFadeTime, System.Action theDoneSignal, bool theQuickStartFlag = false ){
        if( itsPhase < enumFaderPhase.DELAY ){
            itsStartFadeInTime = theFadeTime;
            itsOpenSignal = null;
            itsDoneSignal = theDoneSignal;
			itsQuickStartFlag = theQuickStartFlag;
        }
    }

	/// <summary>
	/// 終了デリゲートの登録
	/// </summary>
	public static void SetStartDelegate( System.Action theDoneSignal ){
		if( itsPhase < enumFaderPhase.DELAY ){
			itsDoneSignal = theDoneSignal;
		}
	}

	//--------------------------------------------------------
    //消滅した時のリセット
    private void OnDestroy(){
		// Returning to INIT and -1 lets the next scene's fader accept SetStartAction again.
		itsStartFadeInTime = -1;
        itsQuickStartFlag = false;
		itsPhase = enumFaderPhase.INIT;
        itsOpenSignal = null;
		itsDoneSignal = null;
    }
}
