using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

public static class CSVUtility
{
	/// <summary>
	/// Paths containing "://" are read through WWW, such as streaming assets on Android. Other
	/// paths are read straight from disk.
	/// </summary>
	public static IEnumerator ReadCSVRoutine(string path, UnityEngine.Events.UnityAction<string[][]> onComplete)
	{
		string combinedPath = Path.Combine (Application.streamingAssetsPath, path);
		string source;

		if(combinedPath.Contains ("://")) 
		{
			WWW www = new WWW (combinedPath);
			yield return www;
			source = www.text;
		} 
		else 
		{
			source = File.ReadAllText (combinedPath);
		}
		
		string[][] cells = LoadCellsFromString (source);

		onComplete (cells);
	}

	private static string[][] LoadCellsFromString(string file_contents)
	{
		int end = file_contents.Length;
		int pos = 0;

		List<string> collector_row;
		List<string[]> collector_file;
		StringBuilder collector_str;
		bool inquote;

		collector_row = new List<string>();
		collector_file = new List<string[]>();
		collector_str = new System.Text.StringBuilder(string.Empty);
		inquote = false;

		char ch;
		while( pos < end )
		{
			// A quote is accepted anywhere in a cell, not only as the first character, and it
			// toggles quoted mode.
			ch = file_contents[pos++];
			switch( ch )
			{
			case '\"':
				/*
				An initial double-quote signifies a quoted field.
				Once inside a quoted field, a lone double-quote ends the field.
				A pair of double-quotes inside a quoted field equals one
				double-quote within the field.
				*/
				if( !inquote )
				{
					// CSV specifies that the initial double-quote must be the first
					// character in the cell
					inquote = true;
					break;
				}
				// A closing quote as the very last character also ends the row, since no newline
				// follows to flush it.
				if( pos == end )
				{
					inquote = false;
					collector_row.Add( collector_str.ToString() );
					collector_str.Length = 0;
					collector_file.Add( collector_row.ToArray() );
					collector_row.Clear();
					break;
				}
				// Two quotes in a row inside a quoted field become one literal quote. Example:
				// "a""b" gives a"b.
				if( file_contents[pos] == '\"' )
				{
					collector_str.Append("\"");
					pos++;
				}
				else
					inquote = false;
				break;

			case '\r': // be forgiving; skip the CR
				break;

			case ',':
			case '\n':
				/*
				If not in quote space, then comma or newline is a field delimiter.
				In .CSV files, the newline signifies a new row.
				*/
				if( inquote )
					collector_str.Append(ch);
				else
				{
					// add input to the collector_row
					collector_row.Add( collector_str.ToString() );
					collector_str.Length = 0;

					// A comma as the final character also closes the row, so nothing is left
					// pending at the end.
					if( ch == '\n' || pos == end )
					{
						// new row.  flush the collector_row into the collector_file
						collector_file.Add( collector_row.ToArray() );
						collector_row.Clear();
					}
				}
				break;

			default:
				collector_str.Append(ch);
				break;
			}
		}

		// dump collected row into collected file, just in case LNF/EOF signifier is missing at EOF
		if( collector_row != null && (collector_row.Count > 0 || collector_str.Length > 0) )
		{
			if( collector_str.Length > 0 )
			{
				collector_row.Add( collector_str.ToString() );
				collector_str.Length = 0;
			}
			collector_file.Add( collector_row.ToArray() );
		}

		return collector_file.ToArray();
	}	
}
