/*
 * A persistent singleton handling music, sound effects, vibration and localized strings. Settings
 * are stored as JSON under persistentDataPath. Awake destroys duplicates, loads settings, builds
 * the string table from an XML resource and starts music for the active scene. MakeBackgroundMusic
 * chooses menu or gameplay tracks by build index and starts a coroutine that polls the track. When
 * the track stops, the coroutine calls MakeBackgroundMusic again, which cycles through the list.
 * Toggles change only in-memory data; it is written on quit and on loss of focus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;//To using the load function

using UnityEngine.SceneManagement;
using DG.Tweening;

public class SoundManager : MonoBehaviour
{
	
	public bool musicOn;
	public bool soundOn;
    public bool vibrateOn;
    public string currentLanguage;

    public AudioSource storyMusic;//only used for storyScene

    public List<AudioSource> listMenuMusic;//the music at the menu, chosen in a sequential way
    [SerializeField]
    int currentMenuMusicIndex = 0;
    public List<AudioSource> listGameplayMusic;//the music at the gameplay, chosen in random way
    [SerializeField]
    int currentGameplayMusicIndex = 0;

	public List<AudioSource> asSFXUI;//sfx in the menu
	public List<AudioSource> asSFXPlayer;//sfx in the gameplay
	public List<AudioSource> asSFXEnemy;//sfx in the gameplay
    public List<AudioSource> asSFXBoss1;//sfx of the first boss in the gameplay
    public List<AudioSource> asSFXBoss2;//sfx of the second boss in the gameplay
    public List<AudioSource> asSFXBoss3;//sfx of the third boss in the gameplay
    public List<AudioSource> asSFXMultiKill;//sfx of multi kill

    public List<AudioSource> asSFXCoin;//sfx of coins in the gameplay
    public AudioSource asSFXItem;//sfx of item effect

    /// <summary>
    /// Set only by the first Awake; later copies destroy themselves before touching it.
    /// </summary>
    public static SoundManager Instance = null;

	[HideInInspector]
	public GameSettingData gameSettingData;

    #region the effect or sound controller   
    IEnumerator menuMusicCoroutine;
    IEnumerator gameplayMusicCoroutine;
    #endregion

    #region Language
    /// <summary>
    /// Maps each name attribute to its text for the current language; it is rebuilt on every
    /// SetLanguage.
    /// </summary>
    Hashtable Strings;//Hash table to store language data 
    
    public delegate void LanguageChanged();
    public static event LanguageChanged languageChanged;
    #endregion

    [HideInInspector]
    public GPConnectionState connectState = GPConnectionState.STATE_DISCONNECTED;

    void Awake()
	{
        if (Instance != null)
        {
            Destroy(gameObject);
            // The return keeps a duplicate from loading settings or starting a second set of
            // music.
            return;
        }
        // The int overload excludes the maximum, giving 0 to Count-1. Because MakeBackgroundMusic
        // advances before playing, the first track heard is the one after this index.
        currentMenuMusicIndex = Random.Range(0, listMenuMusic.Count);
        currentGameplayMusicIndex = Random.Range(0, listGameplayMusic.Count);
        //set the singleton instance
        Instance = this;
        DontDestroyOnLoad(gameObject);
		LoadGameSettingData ();	

		musicOn = gameSettingData.musicOn;
		soundOn = gameSettingData.soundOn;
        vibrateOn = gameSettingData.vibrateOn;
        currentLanguage = gameSettingData.currentLanguage;
        SetLanguage(currentLanguage);

        MakeBackgroundMusic();
    }

    /// <summary>
    /// Each scene load restarts the music chosen for the new scene.
    /// </summary>
    void OnLevelWasLoaded()
    {
        MakeBackgroundMusic();
    }

    private void OnApplicationQuit()
    {
        SaveGameSettingData();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
            SaveGameSettingData();
    }

    void MakeBackgroundMusic()
    {
        if (!musicOn)
            return;

        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 0://story
                storyMusic.Play();
                break;
            case 1://home
            case 3://shop
                if (gameplayMusicCoroutine != null)
                    StopCoroutine(gameplayMusicCoroutine);
                // Stops the other category's track and advances its index, e.g. index 2 of 3
                // becomes (2+1)%3 = 0.
                listGameplayMusic[currentGameplayMusicIndex].Stop();
                currentGameplayMusicIndex = (currentGameplayMusicIndex + 1) % listGameplayMusic.Count;

                listMenuMusic[currentMenuMusicIndex].Stop();
                currentMenuMusicIndex = (currentMenuMusicIndex + 1) % listMenuMusic.Count;
                // Volume goes back to 1 because a DoFade call may have lowered it, e.g. to 0.5 on
                // the lose screen.
                listMenuMusic[currentMenuMusicIndex].volume = 1;
                listMenuMusic[currentMenuMusicIndex].Play();
                if (menuMusicCoroutine != null)
                    StopCoroutine(menuMusicCoroutine);
                // The old poller is stopped first, so two coroutines never both react to the same
                // track ending.
                menuMusicCoroutine = CheckForEndMenuMusic();
                StartCoroutine(menuMusicCoroutine);
                break;
            case 2://gameplay
            case 4://boss gameplay
                if (menuMusicCoroutine != null)
                    StopCoroutine(menuMusicCoroutine);
                listMenuMusic[currentMenuMusicIndex].Stop();
                currentMenuMusicIndex = (currentMenuMusicIndex + 1) % listMenuMusic.Count;

                listGameplayMusic[currentGameplayMusicIndex].Stop();
                currentGameplayMusicIndex = (currentGameplayMusicIndex + 1) % listGameplayMusic.Count;
                listGameplayMusic[currentGameplayMusicIndex].volume = 1;
                listGameplayMusic[currentGameplayMusicIndex].Play();
                if (gameplayMusicCoroutine != null)
                    StopCoroutine(gameplayMusicCoroutine);
                gameplayMusicCoroutine = CheckForEndGameplayMusic();
                StartCoroutine(gameplayMusicCoroutine);
                break;
        }
    }

    void SetLanguage(string language)
    {
        XmlDocument doc = new XmlDocument();
        // With a null resolver, the document does not fetch external resources while loading.
        doc.XmlResolver = null;
        try
        {
            TextAsset xmlFile = Resources.Load("xmlLanguage") as TextAsset;
            doc.Load(new StringReader(xmlFile.text));
        }
        catch
        {
            Debug.LogError("XML loaded fail");
        }
        Strings = new Hashtable();
        XmlElement root = doc.DocumentElement;
        // Selects the first child element named after the language, e.g. ENG; each of its children
        // adds a key from its name attribute. A repeated name makes Hashtable.Add throw.
        XmlElement elemParent = root[language];
        if (elemParent != null)
        {
            foreach (XmlElement elem in elemParent)
            {
                Strings.Add(elem.GetAttribute("name"), elem.InnerText);
            }
        }
        else
        {
            Debug.LogError("The specified language does not exist: " + language);
        }
    }


    #region save load game setting data
    void LoadGameSettingData()
	{
		string pathFile = "/gameSettingData.dat";
		// A missing file gets defaults written at once; an unreadable file falls back to defaults
		// in memory until the next save.
		if (File.Exists (Application.persistentDataPath + pathFile)) 
		{
			try
			{
				gameSettingData = JsonUtility.FromJson<GameSettingData>(File.ReadAllText(Application.persistentDataPath + pathFile));
			}
			catch
			{
				gameSettingData = null;
			}
			if (gameSettingData == null)
				gameSettingData = new GameSettingData();
		}
		else
		{
			gameSettingData = new GameSettingData();
			SaveGameSettingData ();
		}
	}
	
	void SaveGameSettingData()
	{
		string pathFile = "/gameSettingData.dat";
		// Replaces the whole file with the current settings.
		File.WriteAllText (Application.persistentDataPath + pathFile, JsonUtility.ToJson (gameSettingData));
	}
	#endregion


	//This function will be assigned to Music Toggle OnValueChange function
	public void ToggleMuteMusic(bool toggleOn)
	{
		musicOn = toggleOn;
		gameSettingData.musicOn = musicOn;
        if (!toggleOn)
        {
            switch (SceneManager.GetActiveScene().buildIndex)
            {
                case 1://home
                case 3://shop
                    listMenuMusic[currentMenuMusicIndex].Stop();
                    if (menuMusicCoroutine != null)
                        StopCoroutine(menuMusicCoroutine);
                    // Advancing on mute means a later unmute skips ahead: with 3 tracks at index
                    // 0, muting moves to 1, and MakeBackgroundMusic then advances to 2 and plays
                    // it.
                    currentMenuMusicIndex = (currentMenuMusicIndex + 1) % listMenuMusic.Count;
                    break;
                case 2://gameplay
                case 4://boss gameplay
                    listGameplayMusic[currentGameplayMusicIndex].Stop();
                    if (gameplayMusicCoroutine != null)
                        StopCoroutine(gameplayMusicCoroutine);
                    currentGameplayMusicIndex = (currentGameplayMusicIndex + 1) % listGameplayMusic.Count;
                    break;
            }
            AnalyticsManager.Instance.OnClickMainMenuAnalytic("Mute Music");
        }
        else
        {
            MakeBackgroundMusic();
            AnalyticsManager.Instance.OnClickMainMenuAnalytic("Unmute Music");
        }
    }

	//This function will be assigned to Sound Toggle OnValueChange function
	public void ToggleMuteSound(bool toggleOn)
	{
		soundOn = toggleOn;
		gameSettingData.soundOn = soundOn;
		AnalyticsManager.Instance.OnClickMainMenuAnalytic(soundOn?"Unmute Sound":"Mute Sound");
    }

    public void ToggleVibrate(bool toggleOn)
    {
        vibrateOn = toggleOn;
        gameSettingData.vibrateOn = toggleOn;
        AnalyticsManager.Instance.OnClickMainMenuAnalytic(vibrateOn ? "Vibrate On" : "Vibrate Off");
		if (toggleOn)
			Handheld.Vibrate(); 
    }

    public void ToggleLanguage(bool toggleOn)
    {
        // True selects English, false Vietnamese; the string table is rebuilt before listeners are
        // told, so they read the new texts.
        if (toggleOn)
            currentLanguage = "ENG";
        else
            currentLanguage = "VIE";
        gameSettingData.currentLanguage = currentLanguage;
        AnalyticsManager.Instance.OnClickMainMenuAnalytic(toggleOn ? "English" : "Vietnamese");
        SetLanguage(currentLanguage);
        if (languageChanged != null)
            languageChanged();
    }

    //function to play sfx in gameplay
    public void MakeSFXUISound(int index)
    {
        if (!soundOn)
        {
            return;
        }
        asSFXUI[index].Play();
    }
	public void MakeSFXPlayerSound(int index)
	{
        if (!soundOn)
        {
            return;
        }
        asSFXPlayer[index].Play();
	}
	public void MakeSFXEnemySound(int index)
	{
        if (!soundOn)
        {
            return;
        }
        asSFXEnemy[index].Play();
	}
	public void MakeSFXMultiKillSound(int index)
	{
        if (!soundOn)
        {
            return;
        }
        asSFXMultiKill[index].Play();
	}
	public void MakeSFXGoldSound(int index)
	{
        if (!soundOn)
        {
            return;
        }
        // Coin sounds use a pool: the first idle source plays, and if every source is busy the
        // sound is dropped.
        for(int i=0;i<asSFXCoin.Count;i++)
        {
            if (!asSFXCoin[i].isPlaying)
            {
                asSFXCoin[i].Play();
                break;
            }
        }
    }
    public void MakeSFXItemSound()
    {
        if (!soundOn)
        {
            return;
        }
        asSFXItem.Play();
    }

    public void MakeSFXBossSound(int bossID, int soundIndex)
    {
        if (!soundOn)
        {
            return;
        }
        // Boss ids start at 1; any other id plays nothing.
        switch (bossID)
        {
            case 1:
                asSFXBoss1[soundIndex].Play();
                break;
            case 2:
                asSFXBoss2[soundIndex].Play();
                break;
            case 3:
                asSFXBoss3[soundIndex].Play();
                break;
        }
    }

    //functions dealing with languages
    public string GetString(string name)
    {
        // A missing key logs an error and returns "N/A" rather than throwing.
        if (!Strings.ContainsKey(name))
        {
            Debug.LogError("The specified string does not exist: " + name);
            return "N/A";
        }
        return (string)Strings[name];
    }

    //help to loop background sound infinitely
    IEnumerator CheckForEndMenuMusic()
    {
        // Polls once per second with scaled time, so while the time scale is 0 the check waits.
        // The final call starts the next track and a new poller.
        while (listMenuMusic[currentMenuMusicIndex].isPlaying)
        {
            yield return new WaitForSeconds(1f);
        }
        MakeBackgroundMusic();
    }
    IEnumerator CheckForEndGameplayMusic()
    {
        while (listGameplayMusic[currentGameplayMusicIndex].isPlaying)
        {
            yield return new WaitForSeconds(1f);
        }
        MakeBackgroundMusic();
    }

    //fade the current music
    public void DoFadeCurrentGameplayMusic(float endValue, float duration, float delay)
    {
        // Fades only the current gameplay track, and only when music is on.
        if (musicOn)
            listGameplayMusic[currentGameplayMusicIndex].DOFade(endValue, duration).SetDelay(delay);
    }
    public void DoFadeCurrentMenuMusic(float endValue, float duration, float delay)
    {
        if (musicOn)
            listMenuMusic[currentMenuMusicIndex].DOFade(endValue, duration).SetDelay(delay);
    }

    public void Vibrate()
    {
        if (vibrateOn)
            Vibration.Vibrate(100);
    }
}
