/*
 * Static helpers for the game: an MD5 hex digest, an id counter, JSONObject field readers,
 * digit-string conversions, colour and zero-padding helpers, and a hierarchy path builder. The id
 * counter is their only state.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class Utils
{
    /// <summary>
    /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, so the 16-byte
    /// digest gives 32 characters; byte 0x0a becomes "0a".
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

    static int id = 0;

    public static int GetNextID()
    {
        // Returns 0 on the first call, then 1, 2, and so on, starting again from 0 each run.
        return id++;
    }

    /// <summary>
    /// Accepts a JSON number, converted with rounding, or a string that holds one; for example, the
    /// quoted string "42" is unquoted and parsed to 42.
    /// </summary>
    public static int getJsonInt(JSONObject json, string aField)
    {
        if (json.GetField(aField).IsNumber)
        {
            return System.Convert.ToInt32(json.GetField(aField).n);
        }

        return System.Convert.ToInt32(getJSONString(json, aField));
    }

    public static int strToInt(string value)
    {
        return int.Parse(value);
    }

    public static string getJSONString(JSONObject json, string aField)
    {
        return UnquoteString(json.GetField(aField).ToString());
    }

    /// <summary>
    /// Removes one pair of double quotes, only when both ends have one; a lone quote character is
    /// returned unchanged.
    /// </summary>
    public static string UnquoteString(string str)
    {
        if (string.IsNullOrEmpty(str))
            return str;

        int strLength = str.Length;
        if (strLength > 1 && str[0] == '"' && str[strLength - 1] == '"')
        {
            str = str.Substring(1, strLength - 2);
        }

        return str;
    }

    public static bool getJsonBoolFromInt(JSONObject json, string aField)
    {
        return getJsonInt(json, aField) == 1;
    }

    public static void vibrate()
    {
    }

    public static Color createColor(int r, int g, int b, float a = 1f)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a);
    }

    public static string intArrayToStr(int[] array)
    {
        string str = string.Empty;
        for (int i = 0; i < array.Length; i++)
        {
            str += array[i];
        }
        return str;
    }

    /// <summary>
    /// Every character must be a decimal digit, so "305" gives {3,0,5}; any other character makes
    /// int.Parse throw.
    /// </summary>
    public static int[] strToIntArray(string str)
    {
        int[] array = new int[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            array[i] = strToInt(str[i].ToString());
        }
        return array;
    }

    public static System.Collections.Generic.List<int> strToListInt(string str)
    {
        System.Collections.Generic.List<int> array = new System.Collections.Generic.List<int>();
        for (int i = 0; i < str.Length; i++)
        {
            array.Add(strToInt(str[i].ToString()));
        }
        return array;
    }

    /// <summary>
    /// Pads on the left with zeros: (7, 3) gives "007", and a value already that long is unchanged.
    /// </summary>
    public static string intToStrWithZero(int value, int length)
    {
        string str = value.ToString();
        while (str.Length < length)
        {
            str = "0" + str;
        }
        return str;
    }

    /// <summary>
    /// Walks up the parents to the root, giving paths like "/Root/Child/obj".
    /// </summary>
    public static string GetGameObjectPath(GameObject obj)
    {
        string path = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }
}
