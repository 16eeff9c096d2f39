/*
 * Loads a Resources text asset and splits it into lines, trimming carriage returns and optionally
 * turning '#' into newlines; a missing asset logs an error and returns an empty array.
 */
using UnityEngine;

public class H_LoadText : MonoBehaviour 
{
	public static string[] LoadTextToArray( string Filename, bool replaceNewLines = false )
	{
		var rawText = Resources.Load( Filename ) as TextAsset;
		
		if ( rawText == null ) 
		{
			Debug.LogError( "no such file: "+ Filename );
			return new string[ 0 ];
		}
		
		string[] lines = rawText.text.Split( '\n' );
		
		for ( int i = 0 ; i < lines.Length ; i++) 
		{
			lines[ i ] = lines[ i ].Trim( '\r' );
			if ( replaceNewLines == true )
			{
				lines[ i ] = lines[ i ].Replace( '#', '\n' );
			}
		}
		
		return lines;
	}
}
