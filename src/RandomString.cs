/*
 * Builds random strings from uppercase letters and digits, lowercasing each letter with even odds.
 */
using UnityEngine;

public class RandomString : MonoBehaviour
{
    private const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    public static string Generate(int length)
    {
        string res = string.Empty;
        // A length of zero or less returns an empty string; ToLower leaves digits unchanged.
        for (int i = 0; i < length; i++)
        {
            string c = chars[Random.Range(0, chars.Length)].ToString();
            if (Random.Range(0f, 1f) < 0.5f)
            {
                c = c.ToLower();
            }
            res += c;
        }
        return res;
    }
}
