/*
 * Serializable player settings. New instances start with sound, music, vibration and English on,
 * language "ENG", and the game not rated.
 */
using System;

[Serializable]
public class GameSettingData {
    public bool soundOn;
    public bool musicOn;
    public bool vibrateOn;
    public bool engOn;
    public string currentLanguage;
    public bool gameRated;

    public GameSettingData() {
        this.soundOn = true;
        this.musicOn = true;
        this.vibrateOn = true;
        this.engOn = true;
        this.currentLanguage = "ENG";
        this.gameRated = false;
    }
}
