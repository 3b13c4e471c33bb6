/*
 * Runs a settings panel with three sub-panels: index 0 for audio volume, 1 for window size and 2
 * for cube-face display. Awake finds the child objects by fixed path names, assigns them sprites
 * from GameSpriteProvider, and fetches the setting components on the same GameObject.
 * OpenSetting(type) shows the panel and the matching sub-panel, enables that controller and its
 * close button, and stores the type. CloseSetting undoes these steps for the stored type and then
 * resets it to -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingManager : MonoBehaviour {

	/// <summary>
	/// Indexed by the same type number as itsSubPanel and the switch cases, so its order in the
	/// inspector must match.
	/// </summary>
	[ SerializeField ] private UiButtonSwitcher[] itsCloseButton = new UiButtonSwitcher[ 3 ];
    private GameObject itsPanel;
	/// <summary>
	/// Slots 0, 1 and 2 are filled in Awake with the audio, window-size and other panels, in that
	/// order.
	/// </summary>
	private GameObject[] itsSubPanel = new GameObject[ 3 ];
	private AudioVolumeSettingSd itsAudioVolumeSetting;
	private ScreenSizeSelectorTg itsWinSizeSelector;
    private CubeFaceManager itsCubeFaceManager;
    private int itsSettingType = -1;

    private void Awake(){
        //Sprite取得
        Sprite[] myButtonImage = GameSpriteProvider.GetButton();
        Sprite[] myCubeFaceLabel = GameSpriteProvider.GetCubeFaceName();
        Sprite myUiFrame = GameSpriteProvider.GetUiFrame();
        // Transform.Find returns null for a missing path, so a renamed child makes these lookups
        // throw when .gameObject is read.
        itsPanel = this.transform.Find( "SettingPanel" ).gameObject;
        GameObject myAudioPanel = this.transform.Find( "SettingPanel/AudioSetting" ).gameObject;
        GameObject myWinSizePanel = this.transform.Find( "SettingPanel/WinSizeSetting" ).gameObject;
        GameObject myOtherPanel = this.transform.Find( "SettingPanel/OtherSetting" ).gameObject;
        itsSubPanel[ 0 ] = myAudioPanel;
        itsSubPanel[ 1 ] = myWinSizePanel;
        itsSubPanel[ 2 ] = myOtherPanel;

        itsPanel.GetComponent<Image>().sprite = GameSpriteProvider.GetPlane();
        Sprite[] myToggleImage = GameSpriteProvider.GetToggle();
        // The toggle sprites are applied to every toggle under the whole panel, not just one
        // sub-panel.
        UiSpriteUtil.SetupTogglesT( itsPanel.transform, myToggleImage );

        //音量設定
        myAudioPanel.GetComponent<Image>().sprite = myUiFrame;
        myAudioPanel.transform.Find( "AudioLabel" ).GetComponent<Image>().sprite = GameSpriteProvider.GetAudioLabel();
        Sprite[] mySliderImage = GameSpriteProvider.GetSlider();
        GameObject myAudioVolumeSlider = myAudioPanel.transform.Find( "AudioVolumeSlider" ).gameObject;
		UiSpriteUtil.SetupSliderT( myAudioVolumeSlider.transform, mySliderImage );
		// AudioVolumeSettingSd, ScreenSizeSelectorTg and CubeFaceManager must sit on this same
		// GameObject.
		itsAudioVolumeSetting = this.GetComponent<AudioVolumeSettingSd>();
        GameObject myAudioCloseButton = myAudioPanel.transform.Find( "CloseButtonA" ).gameObject;
        UiSpriteUtil.SetupButtonS( myAudioCloseButton.transform, myButtonImage, 32 );

        //ウインドウサイズ設定
        myWinSizePanel.GetComponent<Image>().sprite = myUiFrame;
        myWinSizePanel.transform.Find( "WinSizeLabel" ).GetComponent<Image>().sprite = GameSpriteProvider.GetWinSizeLabel();
        GameObject myWinSizeCloseButton = myWinSizePanel.transform.Find( "CloseButtonW" ).gameObject;
        UiSpriteUtil.SetupButtonS( myWinSizeCloseButton.transform, myButtonImage, 32 );
        itsWinSizeSelector = this.GetComponent<ScreenSizeSelectorTg>();

        //構成表示設定
        myOtherPanel.GetComponent<Image>().sprite = myUiFrame;
        myOtherPanel.transform.Find( "CubeFaceLabel" ).GetComponent<Image>().sprite = GameSpriteProvider.GetCubeFaceLabel();
        // The four toggle labels take cube-face sprites 0 to 3, so GetCubeFaceName must return at
        // least four.
        myOtherPanel.transform.Find( "CubeFaceToggle1/Label" ).GetComponent<Image>().sprite = myCubeFaceLabel[ 0 ];
        myOtherPanel.transform.Find( "CubeFaceToggle2/Label" ).GetComponent<Image>().sprite = myCubeFaceLabel[ 1 ];
        myOtherPanel.transform.Find( "CubeFaceToggle3/Label" ).GetComponent<Image>().sprite = myCubeFaceLabel[ 2 ];
        myOtherPanel.transform.Find( "CubeFaceToggle4/Label" ).GetComponent<Image>().sprite = myCubeFaceLabel[ 3 ];
        GameObject myOtherCloseButton = myOtherPanel.transform.Find( "CloseButtonS" ).gameObject;
        UiSpriteUtil.SetupButtonS( myOtherCloseButton.transform, myButtonImage, 32 );
        itsCubeFaceManager = this.GetComponent<CubeFaceManager>();
	}

    /// <summary>
    /// 画面全体設定を開く
    /// </summary>
    public void OpenSetting(int theType){
        // The type must be 0, 1 or 2; any other value throws at the sub-panel index before the
        // switch is reached.
        itsSettingType = theType;
        itsPanel.SetActive( true );
        itsSubPanel[ itsSettingType ].SetActive( true );

        switch( itsSettingType ){
            //音声設定
            case 0:{
                // Turns on slider input, which AudioVolumeSettingSd otherwise ignores.
                itsAudioVolumeSetting.SetOperationAvail( true );
                break;
            }
            //ウインドウサイズ設定
            case 1:{
                itsWinSizeSelector.SetOperationAvail( true );
                break;
            }
            //構成表示設定
            case 2:{
                itsCubeFaceManager.OpenSetting();
                break;
            }
        }

        // The close button is made interactable last, after the sub-panel's controller is enabled.
        itsCloseButton[ itsSettingType ].SetInteractable( true );
    }

    /// <summary>
    /// 画面全体設定を閉じる
    /// </summary>
    public void CloseSetting(){
        // Relies on a prior OpenSetting; with the type at -1 this index throws.
        itsCloseButton[ itsSettingType ].SetInteractable( false );

        switch( itsSettingType ){
            //音声設定
            case 0:{
                itsAudioVolumeSetting.SetOperationAvail( false );
                break;
            }
            //ウインドウサイズ設定
            case 1:{
                itsWinSizeSelector.SetOperationAvail( false );
                break;
            }
            //構成表示設定
            case 2:{
                // The cube-face manager has its own open and close calls instead of an operation
                // flag.
                itsCubeFaceManager.CloseSetting();
                break;
            }
        }

        itsPanel.SetActive( false );
        itsSubPanel[ itsSettingType ].SetActive( false );
        // -1 marks that no sub-panel is open.
        itsSettingType = -1;
    }
}
