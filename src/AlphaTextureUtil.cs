/*
 * Builds RGBA32 textures whose alpha comes from the inverted red channel of a separate alpha
 * texture. One method makes a plain white mask from it, and the other stamps that alpha onto a
 * base texture's colours. Both read the pixels with GetPixels32, rewrite them in the array, then
 * upload the result with SetPixels32 and Apply.
 */
using UnityEngine;

/// <summary>
/// アルファテクスチャユーティリティ
/// </summary>
public class AlphaTextureUtil {

	/// <summary>
	/// 塗りつぶし用白テクスチャの作成
	/// </summary>
	public static Texture2D MakeWhiteTexture( Texture2D theAlphaTexture ){

		Texture2D myWT = new Texture2D( theAlphaTexture.width, theAlphaTexture.height, TextureFormat.RGBA32, false );
		Color32[] myAlpha = theAlphaTexture.GetPixels32();
		int myPixels = myAlpha.Length;
		Color32 myColorWT = new Color32( 255, 255, 255, 255 );
		for( int i=0; i<myPixels; i++ ){
			// Red 0 gives alpha 255 (opaque) and red 255 gives alpha 0; for example, red 64 gives
			// alpha 191.
			myColorWT.a = (byte)( 255 - myAlpha[ i ].r );
			myAlpha[ i ] = myColorWT;
		}

		myWT.SetPixels32( myAlpha );
		myWT.Apply();

        return myWT;
	}
	
	/// <summary>
	/// アルファテクスチャの適用
	/// </summary>
	public static Texture2D ApplyAlpha( Texture2D theBaseTexture, Texture2D theAlphaTexture ){

		Texture2D myTexture = new Texture2D( theBaseTexture.width, theBaseTexture.height, TextureFormat.RGBA32, false );
		Color32[] myBasePixel = theBaseTexture.GetPixels32();
		Color32[] myAlphaPixel = theAlphaTexture.GetPixels32();
		int myPixels =  myBasePixel.Length ;

		// Only pixel counts are compared, so a 4x8 alpha texture passes against an 8x4 base.
		if( myAlphaPixel.Length == myPixels ){
			for( int i=0; i<myPixels; i++ ){
				myBasePixel[ i ].a = (byte)( 255 - myAlphaPixel[ i ].r );
			}

			myTexture.SetPixels32( myBasePixel );
			myTexture.Apply();
		}
		else{
			// On a size mismatch the new texture is destroyed and null is returned, so callers
			// must check the result.
			Object.Destroy( myTexture );
			myTexture = null;
		}

		return ( myTexture );
	}
}
