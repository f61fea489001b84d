/*
 * Base for gameplay canvases: caches the Animator and CanvasController and tracks isShowing, so
 * show and hide animation triggers fire only on a real change of state.
 */
using UnityEngine;

namespace Gameplay
{
    public class GameplayCanvas : MonoBehaviour
    {
        protected CanvasController canvasController;

        public EGameplayCanvas thisCanvas;
        protected Animator anim;

        public bool isShowing = false;

        /// <summary>
        /// Animator trigger IDs, hashed once from the trigger names.
        /// </summary>
        [HideInInspector]
        public int showCanvasClip = Animator.StringToHash("Show Canvas");
        [HideInInspector]
        public int hideCanvasClip = Animator.StringToHash("Hide Canvas");

        public float delayShow = 0.3f;

        public virtual void CacheComponent(CanvasController cc)
        {
            anim = GetComponent<Animator>();
            canvasController = cc;
        }

        public virtual void UnsetStaticEventUI()
        {

        }

        protected virtual void InvokeCanvasCallback(EGameplayCanvas canvas) { }

        /// <summary>
        /// Takes an int and casts it to EGameplayCanvas before asking the controller to switch.
        /// </summary>
        public void SwitchToCanvas(int canvas)
        {
            canvasController.InvokeSpecifyCanvas((EGameplayCanvas)canvas);
        }

        public virtual void ShowCanvas()
        {
            gameObject.SetActive(true);
            if (!isShowing)
            {
                anim.SetTrigger(showCanvasClip);
            }
            isShowing = true;
        }

        /// <summary>
        /// Only fires the hide animation; the GameObject stays active.
        /// </summary>
        public virtual void HideCanvas()
        {
            if (isShowing)
            {
                anim.SetTrigger(hideCanvasClip);
            }
            isShowing = false;
        }
    }
}
