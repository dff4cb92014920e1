/*
 * Reads a binary language pack and keeps the translations of one chosen language in a key-to-text
 * dictionary. Create wraps the stream in a BinaryReader, and the deserializer reads all keys and
 * then walks each language block, decoding strings only for the selected index and skipping the
 * others by their lengths. GetTranslatedString then answers lookups from that dictionary. Integers
 * in the pack are big-endian and are byte-swapped on little-endian hosts by ReverseInt and
 * ReverseShort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class LanguagePack
{
    private const int MAX_STRING_LETTERS = 1536;

    static int numLanguages = 0;
    static int currentLanguageID = -1;
    static byte[] byteBuffer = new byte[MAX_STRING_LETTERS];

    static Dictionary<string, string> StringTranslations;

    /// <summary>
    /// Any exception is logged and leaves the previous state in place: StringTranslations is
    /// replaced only after a full read, and currentLanguageID is set only on success.
    /// </summary>
    public static void Create(MemoryStream langPack, int selectedLanguage)
    {
        try {
            BinaryReader dataInput = new BinaryReader(langPack);
            DeserializeLanguagePack(dataInput, selectedLanguage);
            dataInput.Close();
            currentLanguageID = selectedLanguage;
        } catch (Exception exc) {
            Debug.Log("Error when loading lang pack!");
            Debug.Log(exc.StackTrace);
        }
    }

    ////// MAIN METHOD FOR GETTING TRANSLATED STRINGS ///

    public static string GetTranslatedString(string stringID)
    {
        // Before any successful Create, every lookup returns "NO_LANG".
        if (StringTranslations == null) {
            Debug.Log("Must use Create() method first!");
            return "NO_LANG";
        }
        // For a missing key the indexer throws KeyNotFoundException, which is caught and logged,
        // and the key itself is returned as the text.
        try {
            return StringTranslations[stringID];
        } catch (Exception exc) {
            Debug.Log("Exception when taking string: " + currentLanguageID + ", " + stringID + ", exception: " + exc);  
            return stringID;
        }
    }

    ///// PRIVATE METHODS /////

    private static int ReverseShort(short val)
    {
        byte[] buf = BitConverter.GetBytes(val);
        if (BitConverter.IsLittleEndian) { 
            byte temp;
            int hi = buf.Length - 1;
            for (int j = 0; j < buf.Length / 2; j++) {
                temp = buf[j];
                buf[j] = buf[hi];
                buf[hi] = temp;
                hi--;
            }
        }
        return BitConverter.ToInt16(buf, 0);
    }
    
    /// <summary>
    /// Swaps all four bytes on little-endian hosts: a count of 5 stored as 00 00 00 05 is read by
    /// ReadInt32 as 0x05000000 and swapped back to 5.
    /// </summary>
    private static int ReverseInt(int val)
    {
        byte[] buf = BitConverter.GetBytes(val);
        if (BitConverter.IsLittleEndian) { 
            byte temp;
            int hi = buf.Length - 1;
            for (int j = 0; j < buf.Length / 2; j++) {
                temp = buf[j];
                buf[j] = buf[hi];
                buf[hi] = temp;
                hi--;
            }
        }
        return BitConverter.ToInt32(buf, 0);
    }

    /// <summary>
    /// A 4-byte big-endian byte count followed by that many UTF-8 bytes. ReadBytes returns a new
    /// array, so the initial buffer size does not cap the length.
    /// </summary>
    private static string DeSerializeString(BinaryReader dis)
    {
        int len = ReverseInt(dis.ReadInt32());
        Debug.Log("Length: " + len);
        byteBuffer = dis.ReadBytes(len);
        return Encoding.UTF8.GetString(byteBuffer);
    }
    
    /// <summary>
    /// The length counts 16-bit big-endian code units, each cast to a char, so a length of 2
    /// consumes 4 bytes after the prefix.
    /// </summary>
    private static string DeSerializeString2(BinaryReader dis)
    {
        int len = ReverseInt(dis.ReadInt32());
        Debug.Log("Length: " + len);
        string str = string.Empty;
        for (int i = 0; i < len; i++) {
            str += (char) ReverseShort(dis.ReadInt16());
        }        
        return str;
    }

    /// <summary>
    /// Layout: a key count, then for each key an ignored int, the UTF-8 key and another int that is
    /// read and discarded; then a language count, and for each language an int count of shorts to
    /// skip, one UTF-16 string per key, and a count of length-prefixed byte blocks that are
    /// skipped. The j-th string of the selected language is paired with stringIDs[j]. A
    /// selectedLanguage outside the language range yields an empty dictionary, and a duplicate key
    /// makes Add throw, which Create catches.
    /// </summary>
    private static void DeserializeLanguagePack(BinaryReader dis, int selectedLanguage)
    {
        int numStringIds = ReverseInt(dis.ReadInt32());

        Debug.Log("Number of stringIDs = " + numStringIds);
        Debug.Log("Deserializing IDs");
        List<String> stringIDs = new List<String>();

        for (int i = 0; i < numStringIds; i++) {
            dis.ReadInt32(); // ID index os just skipped
            string stringID = DeSerializeString(dis);
            Debug.Log("String: " + stringID);
            stringIDs.Add(stringID);
            ReverseInt(dis.ReadInt32());
        }

        numLanguages = ReverseInt(dis.ReadInt32());
        Debug.Log("Number of languages = " + numLanguages);
        Dictionary<string, string> translations = new Dictionary<string, string>();


        Debug.Log("Deserializing translated strings");
        for (int i = 0; i < numLanguages; i++) {
            int numStr = ReverseInt(dis.ReadInt32());
            dis.ReadBytes(numStr * sizeof(short));
            for (int j = 0; j < numStringIds; j++) {
                if (selectedLanguage == i) {
                    string translatedStr = DeSerializeString2(dis);
                    Debug.Log("Translated string: " + translatedStr);
                    translations.Add(stringIDs[j], translatedStr); // add only selected language
                } else {
                    // Strings of languages that are not selected are skipped as length times 2
                    // bytes without being decoded.
                    int numString = ReverseInt(dis.ReadInt32());
                    dis.ReadBytes(numString * sizeof(short)); // skip reading full string
                }
            }
            int numHisgReducedStrings = ReverseInt(dis.ReadInt32());
            for (int j = 0; j < numHisgReducedStrings; j++) {
                int numReducedStr = ReverseInt(dis.ReadInt32());
                dis.ReadBytes(numReducedStr);
            }
        }
        StringTranslations = translations;
    }
}
