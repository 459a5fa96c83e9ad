/*
 * Maps a speaker name to a text colour and sets a border colour through the out parameter; the
 * border is black for every name.
 */
using UnityEngine;

public class CSColorSpeaker
{
    public static Color GetColorForSpeaker(string speaker, out Color borderColor)
    {
        borderColor = Color.black;
        // Names are compared exactly and in order, so a name that differs only in case falls
        // through to the later checks. "Peter Frog" gets its own fixed opaque colour.
        if (speaker == "Peter Frog")
        {
            borderColor = Color.black;
            return new Color(0.1764706f, 0.34117648f, 0.6784314f, 1f);
        }
        if (speaker == "Emma" || speaker == "EmmaFox" || speaker =="Ninu" || speaker == "GeekMother" || speaker == "Fiora")
            return Color.red;
        if (speaker == "Police Officer" || speaker == "Ocelot")
            return Color.yellow;
        else if(speaker == "Morobir")
            return new Color(0.1882353f, 0.54901963f, 0.16078432f, 1f);
        else if (speaker == "Geek")
            return new Color(0.1882353f, 0.54901963f, 0.16078432f, 1f);
        else if (!string.IsNullOrEmpty(speaker))
            return new Color(0.1882353f, 0.54901963f, 0.16078432f, 1f);
        return Color.white;
    }
}
