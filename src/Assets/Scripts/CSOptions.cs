/*
 * User settings read from PlayerPrefs when constructed, falling back to the field defaults for
 * missing keys, and written back by Sync.
 */
using UnityEngine;

public class CSOptions
{
    public float voiceVolume = 1f;
    public float musicVolume = 0.4f;
    public float pixelMissPenalty = 25f;
    public bool subtitles = true;
    public bool useFastRotations = true;
    public bool useBigSelectionCircle;

    public CSOptions()
    {
        if (PlayerPrefs.HasKey("Options/voiceVolume"))
            voiceVolume = PlayerPrefs.GetFloat("Options/voiceVolume");
        if (PlayerPrefs.HasKey("Options/musicVolume"))
            musicVolume = PlayerPrefs.GetFloat("Options/musicVolume");
        if (PlayerPrefs.HasKey("Options/subtitles"))
            subtitles = PlayerPrefs.GetInt("Options/subtitles") == 0 ? false : true;
        if (PlayerPrefs.HasKey("Options/useFastRotations"))
            useFastRotations = PlayerPrefs.GetInt("Options/useFastRotations") == 0 ? false : true;
        // With no saved penalty, screens reporting at least 220 dpi get 60 instead of 25. Unity
        // reports 0 when the dpi is unknown, which keeps 25. The big selection circle default uses
        // the same threshold.
        if (PlayerPrefs.HasKey("Options/pixelMissPenalty"))
            pixelMissPenalty = PlayerPrefs.GetFloat("Options/pixelMissPenalty");
        else if (Screen.dpi >= 220f)
            pixelMissPenalty = 60f;

        if (PlayerPrefs.HasKey("Options/useBigSelectionCircle"))
            useBigSelectionCircle = PlayerPrefs.GetInt("Options/useBigSelectionCircle") == 0 ? false : true;
        else
            useBigSelectionCircle = Screen.dpi >= 220f;

    }

    public void Sync()
    {
        PlayerPrefs.SetFloat("Options/musicVolume", musicVolume);
        PlayerPrefs.SetFloat("Options/voiceVolume", voiceVolume);
        PlayerPrefs.SetInt("Options/subtitles", subtitles ? 1 : 0);
        PlayerPrefs.SetInt("Options/useFastRotations", useFastRotations ? 1 : 0);
        PlayerPrefs.SetFloat("Options/pixelMissPenalty", pixelMissPenalty);
        PlayerPrefs.SetInt("Options/useBigSelectionCircle", useBigSelectionCircle ? 1 : 0);
        // Flushes the keys written above to storage.
        PlayerPrefs.Save();
    }
}
