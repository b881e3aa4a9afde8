using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Loads a CSV text asset whose rows each start with a column name, then pivots it into one
/// key/value lookup per language (layout shown in ParseDataTable).
/// </summary>
[System.Serializable]
public class DataParser
{
    [SerializeField]
    string mCSV;
    
    //<LanguageKey , <Key , Value>
    Dictionary<string, Dictionary<string, string>> mKeyValues;

    /// <summary>
    /// Raw table: the first cell of each row maps to the rest of that row's cells, in file order.
    /// </summary>
    Dictionary<string, List<string>> mDataTable;

    string mLanguageKey;

    public DataParser()
    {
        mKeyValues = new Dictionary<string, Dictionary<string, string>>();
    }

    public DataParser(string i_csvFile)
    {
        mCSV = i_csvFile;
        mKeyValues = new Dictionary<string, Dictionary<string, string>>();
    }

    public string CSVFile
    {
        set { mCSV = value; }
    }

    public string Language
    {
        set { this.mLanguageKey = value; }
        get { return this.mLanguageKey; }
    }

    public bool LoadCSV()
    {
        if (mCSV != null && mCSV != string.Empty)
        {
            if (!ReadCSV())
            {
                Debug.LogError("Unable to read from CSV file: " + mCSV);
                return false;
            }
        }
        else
        {
            Debug.Log("CSV file name is null/empty");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Language must be set before lookup; a null language makes ContainsKey throw. Missing entries
    /// return visible placeholder text instead of throwing.
    /// </summary>
    public string TokenFromKey(string i_key)
    {
        if (mKeyValues.ContainsKey(mLanguageKey))
        {
            if (!mKeyValues[mLanguageKey].ContainsKey(i_key))
            {
                Debug.Log("Unable to find key in dictionary: " + i_key);
                return "#Missing Key#";
            }

            return mKeyValues[mLanguageKey][i_key];
        }
        else
        {
            Debug.Log("Unable to find language in dictionary: " + mLanguageKey);
            return "#Missing Language#";
        }
    }

    /// <summary>
    /// Requires a row whose first cell is "Language"; its cell at index i names the language for
    /// column i. Every other row needs at least as many cells, or indexing throws. Example: rows
    /// "Language,es,en" and "hello,Hola,Hello" give es -&gt; {hello: Hola}, en -&gt; {hello:
    /// Hello}.
    /// </summary>
    void ParseDataTable(ref Dictionary<string, List<string>> i_table)
    {
        if (mKeyValues == null)
            mKeyValues = new Dictionary<string, Dictionary<string, string>>();
        //the we are using dictionary as columns (rather than rows)
        //so we are assuming the csv is a tabular like this:
        // Language | Key | ...
        // json_key | es | ...
        // json_key | en | ...
        // json_key | pl | ...
        
        List<string> keys = i_table["Language"];
  
        for (int i = 0; i < keys.Count; i++)
        {
            string lang_key = keys[i];
            Dictionary<string, string> kv = new Dictionary<string, string>();
            foreach (string field in i_table.Keys)
            {
                if (field == "Language")
                    continue;
                string v = i_table[field][i];
                kv.Add(field, v);
            }

            // Columns with an empty language cell are dropped.
            if (lang_key == string.Empty)
                continue;

            // A duplicate language is logged, then Add throws.
            if (mKeyValues.ContainsKey(lang_key))
            {
                Debug.LogError("Dic Always contains Key: " + lang_key);
            }
            mKeyValues.Add(lang_key, kv);
        }
    }

    string CreateJsonString()
    {
        string json = "{";
        int f = 0;
        foreach (var field in mDataTable)
        {
            f++;
            string key = field.Key;
            json += "\"" + key + "\":[";

            List<string> list = field.Value;
            int j = 0;
            foreach (string s in list)
            {
                ++j;
                json += "\"" + s + "\"";
                if (j != list.Count)
                    json += ",";
            }
            json += "]";
            if (f != mDataTable.Count)
                json += ",\n";
        }
        json += "}";

        return json;
    }

    static bool IsNext(string line, int position, char next)
    {
        position++;
        if (position >= line.Length)
        {
            return false;
        }

        return line[position] == next;
    }

    static bool IsCurrent(string line, int position, char next)
    {
        if (position >= line.Length)
        {
            return false;
        }

        return line[position] == next;
    }

    static StringBuilder _valueBuilder = new StringBuilder();

    static string ReadValue(string line, ref int position)
    {
        _valueBuilder.Length = 0;

        // If this field is quoted, use a field delimiter else
        // use a comma.
        char delimiter = ',';
        bool quote = false;

        // For a quoted field the closing quote ends the value, so commas inside it stay part of
        // the text.
        if (line[position] == '"')
        {
            quote = true;
            position++;
            delimiter = '"';
        }

        while (position < line.Length)
        {
            char c = line[position];

            // A doubled quote yields one quote character; both characters are consumed.
            if (c == '"' && IsNext(line, position, '"'))
            {
                // Literal Quote
                _valueBuilder.Append('"');
                position++;
            }
            else if (c == '\\' && IsNext(line, position, 'n'))
            {
                // Literal new line
                _valueBuilder.Append('\n');
                // The two characters backslash and n in a cell become a real newline.
                position++;
            }
            else if (c == delimiter)
            {
                // Steps past the delimiter; for a quoted field a following comma is consumed
                // below.
                position++;
                // Value read break parse loop
                break;
            }
            else
            {
                // A valid character is appended to the builder.
                _valueBuilder.Append(c);
            }

            position++;
        }

        if (quote && position < line.Length)
        {
            // Was this a quoted value and not a end of line, then all that should be
            // valid is a comma...
            if (IsCurrent(line, position, ','))
            {
                position++;
            }
            else
            {
                throw new System.Exception("CSV formatting error.");
            }
        }

        string vv = _valueBuilder.ToString();

        //all this replacements are done because csvs can split phrases per lines
        //and because ?? the "," is a separator character (so we need a special token "|c|" to represent the same)
        //and lastly for consistency and shortening the char, instead of using \" for the quote char we are using |qt|
        vv = vv.Replace("|nl|", "\n");
        vv = vv.Replace("|c|", ",");
        vv = vv.Replace("|qt|", "\"");

        return vv;
    }

    bool ReadCSV()
    {
        // Cleared first so reloading does not hit duplicate-key Add.
        mKeyValues.Clear();
        if (mDataTable == null)
            mDataTable = new Dictionary<string, List<string>>();
        else
            mDataTable.Clear();

        // mCSV is a Resources path without extension, such as "Localization/GameCopy".
        TextAsset data = Resources.Load(mCSV) as TextAsset;
        if (data == null)
            return false;

        using (StreamReader sr = new StreamReader(new MemoryStream(data.bytes)))
        {
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();

                // Parse out each line in a staight forward way
                // it will parse Tabular data (like a spreadsheet/Excel) not longitudinal data.
                // So each column is a key for the "Tabular LUT".
                // The first value in every row is used as the Column ID, not a part of the data.
                // ie | Key | English | Spanish |

                string key = null;

                //values for this line
                List<string> values = new List<string>();
                // A blank line reads no value, leaving key null, and is skipped below.
                int pos = 0;

                while (pos < line.Length)
                {
                    string found = ReadValue(line, ref pos);
                    if (key == null)
                    {
                        key = found;
                    }
                    else
                    {
                        values.Add(found);
                    }
                }

                // A trailing comma ends the row with an empty cell.
                if (line.Length > 0 && line[line.Length - 1] == ',')
                    values.Add(string.Empty);

                if (key == null)
                    continue;

                // A repeated first cell is logged, then Add throws and ends the load.
                if (mDataTable.ContainsKey(key))
                    Debug.LogError("Dic Key exists: " + key);
                mDataTable.Add(key, values);
            }

            ParseDataTable(ref mDataTable);

            return true;
        }
    }

    bool WriteJson()
    {
        return false;
    }
}
