using UnityEngine;
using System.Collections;

/// <summary>
/// Slides the top cube left by 2 units and back again when its controller asks it to move out.
/// </summary>
public class TopCubeMotor : MonoBehaviour {

    private Transform itsTransform;
	private Vector3 itsBasePosition;
    private bool itsActiveFlag;
	private bool itsMoveFlag;

    private void Start(){
        StartCoroutine( CleanupSequence() );
    }

    IEnumerator CleanupSequence(){
        // Waits a random 1 to 5 seconds; if Activate has not been called by then, only this
        // component is removed, not the GameObject.
        yield return new WaitForSeconds( Random.Range( 1f, 5f ) );

        //十分待っても有効化されていない場合は自爆する
        if( !itsActiveFlag ){
            Destroy( this );
        }
    }

    /// <summary>
    /// 有効化する
    /// </summary>
    public void Activate(){

        itsTransform = this.transform;
        // The position at activation is the rest point, and every move returns to exactly it.
        itsBasePosition = itsTransform.position;

        GameCubeController myCubeController = this.GetComponent<GameCubeController>();
        myCubeController.SetMoveOutDelegate( MoveOut );
        itsActiveFlag = true;
    }

    /// <summary>
    /// 左に動かす
    /// </summary>
    private void MoveOut(){

        // Calls that arrive while a move is already running are ignored until the whole sequence
        // has finished.
        if( !itsMoveFlag ){
            itsMoveFlag = true;
            StartCoroutine( MoveOutSequence() );
        }
    }

	/// <summary>
	/// 移動シーケンス
	/// </summary>
	IEnumerator MoveOutSequence(){

        Vector3 myMovePosition = itsBasePosition;
        float myBaseX = itsBasePosition.x;
        float myMoveX = 0f;

        //ロックされるので少し後から動かす
        yield return null;

        //4単位/秒で移動
        while( myMoveX < 2f ){
            // At 4 units per second the 2-unit slide takes 0.5 s out and 0.5 s back, with a 1 s
            // pause between. Clamping keeps a long frame from overshooting past 2 units.
            myMoveX = Mathf.Min( myMoveX + 4f * Time.deltaTime, 2f );
            myMovePosition.x = myBaseX - myMoveX;
            itsTransform.position = myMovePosition;
		    yield return null;
        }

        //移動して止まって元に戻す
        yield return new WaitForSeconds( 1.0f );

        while( 0f < myMoveX ){
            myMoveX -= 4f * Time.deltaTime;
            myMovePosition.x = myBaseX - Mathf.Max( myMoveX, 0f );
            itsTransform.position = myMovePosition;
		    yield return null;
        }

        yield return null;
        // The base position is set again explicitly so any float drift from the stepping is
        // removed.
        itsTransform.position = itsBasePosition;

        yield return null;
        itsMoveFlag = false;
	}
}
