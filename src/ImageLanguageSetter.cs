/*
 * Swaps an image's sprite between Vietnamese and English versions to match SoundManager's current
 * language, resizes it, and repeats this on each language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageLanguageSetter : MonoBehaviour
{
	public Image image;

	public Sprite vieSprite;
	public Sprite engSprite;

	void Start ()
    {
		ShowImage ();
		SoundManager.languageChanged += LanguageChangedCallback;
	}

	void OnDestroy ()
	{
		SoundManager.languageChanged -= LanguageChangedCallback;
	}

    void LanguageChangedCallback()
	{
		ShowImage (); 
	}
		
	void ShowImage ()
	{
        // Any other language code leaves the sprite unchanged, but SetNativeSize still runs.
        switch (SoundManager.Instance.currentLanguage)
		{
			case "ENG":
				image.sprite = engSprite;
				break;
			case "VIE":
				image.sprite = vieSprite;
				break;
		}
		image.SetNativeSize ();
	}
}
