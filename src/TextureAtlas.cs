/*
 * Reads a sprite sheet's JSON frame list when the component starts, building one named frame per
 * entry with its pixel rectangle and its normalized texture coordinates. GetFrame then searches
 * those frames by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TPMiniJSON;

[ExecuteInEditMode]
public class TextureAtlas : MonoBehaviour {

	public Texture texture;			// This should be a packed sprite sheet
	
	public TextAsset jsonData;		// This should be a json export from Texture Packer
	
	private int mWidth;
	
	private int mHeight;
	
	private TextureAtlasFrame[] mFrames;


	private static Rect ParseRect( IDictionary inp ) {
		return new Rect( Convert.ToSingle( inp[ "x" ] ), Convert.ToSingle( inp[ "y" ] ), Convert.ToSingle( inp[ "w" ] ), Convert.ToSingle( inp[ "h" ] ) );
	}
	
	public TextureAtlasFrame GetFrame( string s ) {
		// Before Start has run there are no frames, so every lookup returns null.
		if ( mFrames == null ) {
			return null;
		}
		foreach ( var f in mFrames ) {
			if ( f.name == s ) return f;
		}
		return null;
	}


	public void Start() {
		var blob = Json.Deserialize( jsonData.text ) as IDictionary;
		var frames = blob[ "frames" ] as IDictionary;
		
		var framelistBuilder = new List< TextureAtlasFrame >();
		
		foreach ( string k in frames.Keys ) {
			var f = new TextureAtlasFrame();
			// Drops the last four characters of the key, so "ship.png" is stored as "ship".
			f.name = k.Remove( k.Length - 4 );
			var framedef = frames[ k ] as IDictionary;
			f.frame = ParseRect( framedef[ "frame" ] as IDictionary );
			// Flips the top-down pixel y into bottom-up texture space: a frame at y 0 and 64
			// pixels high on a 256-pixel texture gets v = 1 - 64/256 = 0.75.
			f.coords = new Rect(
				f.frame.x / texture.width,
				1.0f - ( f.frame.y + f.frame.height ) / texture.height,
				f.frame.width / texture.width,
				f.frame.height / texture.height );
			framelistBuilder.Add( f );
		}
		mFrames = framelistBuilder.ToArray();
	}



}
