/*
 * Stores game progress as a sorted map of string keys to string values, plus the current scene
 * name, main character position, mood and a random source. Counters are kept as decimal text and
 * changed through DefineOrIncrement, Increment and Decrement. SaveXml writes the map and the extra
 * fields as one-line XML elements. LoadXml passes a file through SmallXmlParser, which calls back
 * into this class as its content handler, so element and attribute names must match between the
 * two.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Collections;
using Mono.Xml;

[Serializable]
public class CSSceneState : IEnumerable<KeyValuePair<string, string>>, SmallXmlParser.IContentHandler
{
    public enum Mood
    {
        Normal, Mood1, Mood2, Mood3
    }

    public string currentSceneName;
    public Vector3 xmlCharacterPosition;
    /// <summary>
    /// SortedList keeps keys ordered, so enumeration and saved files list entries in key order.
    /// </summary>
    SortedList<string, string> states = new SortedList<string, string>();
    /// <summary>
    /// One generator per state, seeded from the system clock when the state is created.
    /// </summary>
    System.Random random = new System.Random();
    public Mood mood;

    /// <summary>
    /// Of the parser callbacks, only OnStartElement does any work; the others ignore their events.
    /// </summary>
    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnStartParsing(SmallXmlParser parser)
    {
        
    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnEndParsing(SmallXmlParser parser)
    {

    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnStartElement(string name, SmallXmlParser.IAttrList attrs)
    {
        // A data element replaces any existing value under the same key. Unrecognised elements,
        // including the savegame root, are ignored.
        if (name.Equals("data"))
        {
            string varName = attrs.GetValue("name");
            string newval = attrs.GetValue("value");
            states[varName] = newval;
        }
        else if (name == "scene")
        {
            currentSceneName = attrs.GetValue("name");
        }
        else if (name == "mainCharacterPosition")
        {
            // float.Parse throws on a missing or malformed coordinate, and Enum.Parse below throws
            // on an unknown mood name.
            xmlCharacterPosition.x = float.Parse(attrs.GetValue("x"));
            xmlCharacterPosition.y = float.Parse(attrs.GetValue("y"));
            xmlCharacterPosition.z = float.Parse(attrs.GetValue("z"));
        }
        else if (name == "mood")
        {
            mood = (Mood)Enum.Parse(typeof(Mood), attrs.GetValue("value"));
        }
    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnEndElement(string name)
    {
                
    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnProcessingInstruction(string name, string text)
    {
                
    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnChars(string text)
    {
                
    }

    void global::Mono.Xml.SmallXmlParser.IContentHandler.OnIgnorableWhitespace(string text)
    {
                
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (KeyValuePair<string, string> pair in states)
            yield return pair;
    }

    public void SaveObjectStates()
    {
        // Asks every interactable, inactive ones included, to store its marked fields in its own
        // scene's state.
        UnityEngine.Object[] interactables = Resources.FindObjectsOfTypeAll(typeof(CSInteractableObject));
        foreach (CSInteractableObject interactable in interactables)        
            interactable.SaveData();
    }

    public static string GetXmlPath(string filename)
    {
        string dataFolder = Application.persistentDataPath;
        return dataFolder + "/" + filename;
    }

    public void SaveXml(string filename)
    {
        // Object values, scene name and character position are refreshed first so the file matches
        // the moment of saving. The scene and character are found through the "Scene" tag.
        SaveObjectStates();
        CSScene scene = GameObject.FindGameObjectWithTag("Scene").GetComponent<CSScene>();
        currentSceneName = scene.sceneName;
        xmlCharacterPosition = scene.mainCharacter.transform.position;

        // File.CreateText replaces any existing file at that path under
        // Application.persistentDataPath.
        using (StreamWriter outfile = File.CreateText(GetXmlPath(filename)))
        {
            outfile.WriteLine("<savegame time=\"" + DateTime.Now.ToString() + "\">");
            outfile.WriteLine("  <scene name=\"" + currentSceneName + "\" />");
            outfile.WriteLine("  <mainCharacterPosition x=\"" + xmlCharacterPosition.x.ToString() + "\" y=\"" + xmlCharacterPosition.y.ToString() + "\" z=\"" + xmlCharacterPosition.z.ToString() + "\" />");
            outfile.WriteLine("  <mood value=\"" + mood.ToString() + "\" />");
            foreach (KeyValuePair<string, string> pair in states)
            {
                outfile.WriteLine("  <data name=\"" + pair.Key + "\" value=\"" + pair.Value + "\" />");
            }
            outfile.WriteLine("</savegame>");
        }
    }

    /// <summary>
    /// Parsed data entries are merged into the current map: matching keys are replaced and other
    /// keys are kept.
    /// </summary>
    public void LoadXml(string filename)
    {
        SmallXmlParser parser = new SmallXmlParser();
        using (StreamReader sr = new StreamReader(File.OpenRead(GetXmlPath(filename))))
        {
            parser.Parse(sr, this);            
        }
    }

    /// <summary>
    /// A missing key becomes "0", a numeric value goes up by one, a null or empty value becomes
    /// "1", and any other text throws FormatException. For example, three calls on a new key give
    /// "0", "1", "2".
    /// </summary>
    public void DefineOrIncrement(string variable)
    {
        if (states.ContainsKey(variable))
        {
            int val;
            string curVal = states[variable];
            if (!Int32.TryParse(curVal, out val))
            {
                if (String.IsNullOrEmpty(curVal))
                    val = 0;
                else
                    throw new FormatException("Could not parse " + variable);
            }
            states[variable] = (val + 1).ToString();
        }
        else
            states[variable] = "0";
    }

    public void Increment(string variable)
    {
        // Unlike DefineOrIncrement, the key must already exist and hold an integer, otherwise this
        // throws.
        if (states.ContainsKey(variable))
        {
            int val = int.Parse(states[variable]);
            states[variable] = (val + 1).ToString();
        }
        else
            throw new Exception(String.Format("The key {0} is not defined, cannot increment", variable));
        
    }

    public void Decrement(string variable)
    {
        // Same rules as Increment, stepping down by one.
        if (states.ContainsKey(variable))
        {
            int val = int.Parse(states[variable]);
            states[variable] = (val - 1).ToString();
        }
        else
            throw new Exception(String.Format("The key {0} is not defined, cannot decrement", variable));
    }

    public int NextRandom()
    {
        return random.Next();
    }

    /// <summary>
    /// Returns a value from 0 to max - 1; Random.Next throws for a negative max.
    /// </summary>
    public int NextRandom(int max)
    {
        return random.Next(max);
    }

    public void Define(string variable, string val = null)
    {
        // Throws if the key exists. The value may be null, and the key still counts as defined.
        if (states.ContainsKey(variable))
            throw new Exception(String.Format("The key {0} already exists", variable));
        states.Add(variable, val);
    }

    public bool IsDefined(string variable)
    {
        return states.ContainsKey(variable);
    }

    public void Set(string variable, string val)
    {
        if (IsDefined(variable))
            states[variable] = val;
        else
            states.Add(variable, val);
    }

    public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
    {
        foreach (KeyValuePair<string, string> pair in states)
            yield return pair;
    }

    /// <summary>
    /// Returns null if key doesn't exist
    /// </summary>
    public string Get(string variable)
    {
        string val;
        if (states.TryGetValue(variable, out val))
            return val;
        return null;
    }

    /// <summary>
    /// Returns true only when the key was present and has been removed.
    /// </summary>
    public bool Undef(string variable)
    {
        if (states.ContainsKey(variable))
            return states.Remove(variable);
        return false;
    }
    
    /// <summary>
    /// A literal number takes priority over a key with the same text. Otherwise the key's value is
    /// parsed, and NaN is returned when neither works. Example: "2.5" gives 2.5, and key "x"
    /// holding "3" gives 3.
    /// </summary>
    public float EvalAsFloat(string variableOrValue)
    {
        float rv;
        if (float.TryParse(variableOrValue, out rv))
            return rv;
        
        string variableValue;
        if (states.TryGetValue(variableOrValue, out variableValue) && float.TryParse(variableValue, out rv))
            return rv;

        return Single.NaN;
    }

    /// <summary>
    /// Finds a float value in this state and global (fully qualified)
    /// context/variable is actually tested to be a variable in states
    /// </summary>
    public float EvalAsFloat(string variableOrValue, string context)
    {
        float rv;
        if (float.TryParse(variableOrValue, out rv))
            return rv;

        string variableValue;
        if (states.TryGetValue(variableOrValue, out variableValue) && float.TryParse(variableValue, out rv))
            return rv;
        
        // Falls back to the key qualified by context: context "Lab" and name "count" look up
        // "Lab/count".
        if (states.TryGetValue(context + "/" + variableOrValue, out variableValue) && float.TryParse(variableValue, out rv))
            return rv;

        return Single.NaN;

    }
}
