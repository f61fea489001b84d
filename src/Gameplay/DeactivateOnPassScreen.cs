using UnityEngine;
using UnityEngine.Events;

namespace Gameplay
{
    /// <summary>
    /// Fires offScreenEvent once the object is offScreen units behind the camera's x.
    /// </summary>
    public class DeactivateOnPassScreen : MonoBehaviour
    {
        public float offScreen;
        Transform trans;
        Transform cameraTrans;
        public UnityEvent offScreenEvent;
        public bool keepObjectAlive;

        void Awake()
        {
            trans = transform;
            if (cameraTrans == null)
            {
                cameraTrans = ComponentCacher.Instance.CameraTrans;
            }
        }
        /// <summary>
        /// Inits the clone, pass in a camera reference transform for them.
        /// Can't use this method because this script is in object clone not original.
        /// </summary>
        /// <param name="camTrans">Cam trans.</param>
        public void InitClone(Transform camTrans)
        {
            cameraTrans = camTrans;
        }
        /// <summary>
        /// If the object want them rerain active.
        /// </summary>
        public void KeepGameObjectAlive()
        {
            if (keepObjectAlive)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        void OnEnable()
        {
            StartCoroutine(Deactive());
        }
        /// <summary>
        /// Checked every 0.3 s rather than every frame; the event fires once per enable.
        /// </summary>
        System.Collections.IEnumerator Deactive()
        {
            while (trans.position.x > cameraTrans.position.x - offScreen)
            {
                yield return new WaitForSeconds(0.3f);
            }
            offScreenEvent.Invoke();
        }
        /// <summary>
        /// Clears the camera reference on scene load so the next one must come through InitClone or
        /// Awake.
        /// </summary>
        void OnLevelWasLoaded()
        {
            if (gameObject.activeSelf)
            {
                cameraTrans = null;
                gameObject.SetActive(false);
            }
        }
    }
}
