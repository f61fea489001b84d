/*
 * Base class for menu canvases. CacheComponent stores the Animator and the controller and
 * activates the object, while ShowCanvas and HideCanvas fire the animator triggers.
 */
using UnityEngine;

namespace UI
{
    public class MenuCanvas : MonoBehaviour
    {
        public EMenuCanvas thisCanvas;

        public bool isShowing;

        protected CanvasController canvasController;

        protected Animator anim;
        /// <summary>
        /// Trigger hashes are computed once per instance, so a show or hide does not hash the name
        /// again.
        /// </summary>
        [HideInInspector]
        public int showCanvasClip = Animator.StringToHash("Show Canvas");
        [HideInInspector]
        public int hideCanvasClip = Animator.StringToHash("Hide Canvas");

        public float delayShow = 0.3f;

        /// <summary>
        /// Must run before ShowCanvas or HideCanvas, since anim is only assigned here.
        /// </summary>
        public virtual void CacheComponent(CanvasController cc)
        {
            anim = GetComponent<Animator>();          
            canvasController = cc;
            gameObject.SetActive(true);
        }

        public virtual void UnsetStaticEventUI()
        {

        }

        protected virtual void InvokeCanvasCallback(EMenuCanvas canvas)
        {

        }

        /// <summary>
        /// Takes an int so a UI button event can call it; the value is cast to EMenuCanvas.
        /// </summary>
        public void SwitchToCanvas(int canvas)
        {
            canvasController.InvokeSpecifyCanvas((EMenuCanvas)canvas);
        }

        public virtual void ShowCanvas()
        {
            anim.SetTrigger(showCanvasClip);
            AnalyticsManager.Instance.OnClickMainMenuAnalytic(thisCanvas.ToString());
        }

        public virtual void HideCanvas()
        {
            anim.SetTrigger(hideCanvasClip);
        }
    }
}
