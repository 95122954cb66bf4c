/*
 * Holds one language's strings in a static table loaded from the Languages XML resource and serves
 * lookups from it. SetLanguageHashtable must run before GetString, since only it creates the
 * table; GetStringWithTokens builds on GetString.
 */
using Zenlanix.Licensing;
using Zenlanix.Tools;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

public static class LanguageProcessor
{
    static Hashtable languageHashtable;
    static string currentLanguage;
    public static string CurrentLanguage => currentLanguage;
    const string ResourcesLanguagesFolder = "Languages";
    const string XmlNameAttribute = "name";
    public static void SetLanguageHashtable(string language)
    {
        TextAsset textAsset = (TextAsset)Resources.Load(ResourcesLanguagesFolder);
        XmlDocument xmlDoc = new XmlDocument(); // Create a XmlDocument object.
        // A null resolver keeps the parser from fetching any external resource the XML refers to.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textAsset.text);
        languageHashtable = new Hashtable();

        XmlElement tempTier = xmlDoc.DocumentElement;

        if (tempTier[language] != null)
        {
            currentLanguage = language;
            ZenlanixConfigDataModel.SetLanguage(language);
            // Each child element of the language node maps its name attribute to its text; on
            // duplicate names the first wins.
            foreach (XmlElement node in tempTier[language])
            {
                try
                {
                    var attribute = node.GetAttribute(XmlNameAttribute);
                    if (!languageHashtable.ContainsKey(attribute))
                    {
                        languageHashtable.Add(attribute, node.InnerText);
                    }
                }
                catch (System.Exception e)
                {
                    Logger.LogError(e);
                }
            }
        }
        else
        {
            // The table is left empty and the current language unchanged, so each lookup then
            // returns its key.
            Logger.LogError("The specified language does not exist: " + language);
        }
    }

    public static string GetString(string key)
    {
        if (key == string.Empty)
        {
            return key;
        }

        // Lookup uppercases the key, so stored names must be uppercase to match; a key without an
        // entry is returned as is.
        if (!languageHashtable.ContainsKey(key.ToUpper()))
        {
            return key;
        }
        return (string)languageHashtable[key.ToUpper()];
    }

    public static string GetStringWithTokens(string key, List<string> tokens)
    {
        if (key == string.Empty || tokens == null || tokens.Count == 0)
        {
            return GetString(key);
        }

        string value = GetString(key);
        int counter = 0;
        // Placeholders are positional: "Hi {0}, {1}" with ["A", "B"] gives "Hi A, B"; tokens
        // without a placeholder are skipped.
        foreach (var s in tokens)
        {
            var token = "{" + counter + "}";
            if (value.Contains(token))
            {
                value = value.Replace(token, s);
            }

            counter++;
        }
        return value;
    }
}
