/*
 * Shop menu whose buttons add gold or stamina through canvasAsset, by the amount bound to each
 * button, and play a click sound. It shows and hides itself from the static menu event,
 * subscribing in CacheComponent and unsubscribing in UnsetStaticEventUI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI
{
    public class CanvasShop : MenuCanvas
    {
        public CanvasAsset canvasAsset;

        public override void CacheComponent(CanvasController cc)
        {
            base.CacheComponent(cc);
            CanvasController.invokeMenuCanvasEvent += InvokeCanvasCallback;
        }
        public override void UnsetStaticEventUI()
        {
            CanvasController.invokeMenuCanvasEvent -= InvokeCanvasCallback;
        }
        /// <summary>
        /// count is the amount set on the button's click event.
        /// </summary>
        public void GetMoreGold(int count)
        {
            canvasAsset.ModifyGoldAsset(count);
            SoundManager.Instance.MakeSFXUISound(SoundString.btnClick);
        }
        public void GetMoreStamina(int count)
        {
            canvasAsset.ModifyStaminaAsset(count);
            SoundManager.Instance.MakeSFXUISound(SoundString.btnClick);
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
    }
}
