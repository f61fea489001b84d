/*
 * Settings menu that switches music, sound, vibration and language through SoundManager, shows the
 * app version and opens the store page. Like the other menu canvases, it shows itself after
 * delayShow when the static menu event names it and hides when another canvas is named.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CanvasSetting : MenuCanvas
    {

        public Toggle toggleMusic, toggleSound, toggleVibrate, toggleLanguage;
        public Text textVersion;

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
        }

        private void Start()
        {
            // Application.version is the version set in the player settings.
            textVersion.text = string.Format("{0}: {1}", SoundManager.Instance.GetString("Version"), Application.version);
        }
        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }
        public void OpenStoreLink()
        {
            // The market URL scheme is handled by the device's store app.
            Application.OpenURL("market://details?id=com.pelvetro.StickmanRevenge");
        }
        protected override void InvokeCanvasCallback(EMenuCanvas canvas)
        {
            if (thisCanvas == canvas)
            {
                if (!isShowing)
                {
                    isShowing = true;
                    Invoke("ShowCanvas", delayShow);
                }
            }
            else
            {
                if (isShowing)
                {
                    HideCanvas();
                    isShowing = false;
                }
            }
        }

        /// <summary>
        /// Each toggle handler passes the toggle's current isOn state to the matching SoundManager
        /// setting.
        /// </summary>
        public void ToggleMusic()
        {
            SoundManager.Instance.ToggleMuteMusic(toggleMusic.isOn);
        }

        public void ToggleSound()
        {
            SoundManager.Instance.ToggleMuteSound(toggleSound.isOn);
        }

        public void ToggleVibrate()
        {
            SoundManager.Instance.ToggleVibrate(toggleVibrate.isOn);
        }

        public void ToggleLanguage()
        {
            SoundManager.Instance.ToggleLanguage(toggleLanguage.isOn);
        }

        /// <summary>
        /// After the base show, syncs each toggle with SoundManager's current state. The language
        /// toggle is on only when the current language is "ENG".
        /// </summary>
        public override void ShowCanvas()
        {
            base.ShowCanvas();
            toggleMusic.isOn = SoundManager.Instance.musicOn;
            toggleSound.isOn = SoundManager.Instance.soundOn;
            toggleVibrate.isOn = SoundManager.Instance.vibrateOn;
            toggleLanguage.isOn = SoundManager.Instance.currentLanguage == "ENG" ? true : false;
        }
    }
}
