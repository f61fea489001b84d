using UnityEngine;
using DG.Tweening;

namespace Gameplay
{
    /// <summary>
    /// Cameras follow player x after some time. Player is target.
    /// </summary>
    public class CamFollow : MonoBehaviour
    {
        //Transform cam.
        Transform trans;
        /// <summary>
        /// The base speed of camera.
        /// </summary>
        float baseSpeed = 4;
        /// <summary>
        /// The follow speed. This will be the real speed of camera follow player. Usually there will use this speed in game.
        /// </summary>
        float followSpeed;
        /// <summary>
        /// The current speed of camera. Main use in slow motion. Part have same usage: baseSpeed and followSpeed.
        /// If slow down the followSpeed, I need a way to normal the speed.
        /// </summary>
        [SerializeField]
        float currentSpeed;
        /// <summary>
        /// The player's transform.
        /// </summary>
        Transform playerTrans;
        /// <summary>
        /// The camera offset on x axis.
        /// </summary>
        [SerializeField]
        float offsetX;
        /// <summary>
        /// The current offset x only use for see the immediate change in camera. Example when lose, it must change 
        /// and easy to determine.
        /// </summary>
        float currentOffsetX;
        /// <summary>
        /// The setpoint target of camera position. The position of camera is exactly this value when dont need for move.
        /// </summary>
        Vector3 target;
        /// <summary>
        /// The orthographic size.
        /// </summary>
        float orthographicSize;
        /// <summary>
        /// The strength.
        /// </summary>
        public float strength;
        /// <summary>
        /// The duration shake.
        /// </summary>
        public float durationShake;
        /// <summary>
        /// The vibrato.
        /// </summary>
        public int vibrato;
        /// <summary>
        /// The shake on hit tweener.
        /// </summary>
        Tweener shakeOnHitTweener;
        /// <summary>
        /// The shake swipe party.
        /// </summary>
        Tweener shakeSwipeParty;
        /// <summary>
        /// Subscribes to static game events here, so OnDestroy must unsubscribe or the static
        /// delegates keep calling a destroyed camera.
        /// </summary>
        void Awake()
        {
            trans = transform;
            StartCoroutine(GetPlayerTransform());
            GameStateManager.gameStateChanged += GameStateCallback;
            GameStateManager.speedyChanged += GameSpeedCallback;
            SetOrthographicSize();
            followSpeed = baseSpeed;
        }
        /// <summary>
        /// Runs after all Update calls so the camera tracks the player's final position for the
        /// frame; throws until GetPlayerTransform has found the player.
        /// </summary>
        void LateUpdate()
        {
            //Use player x-axis to follow the camera. Camera will follow the player after some time.
            target.x = playerTrans.position.x + currentOffsetX;
            target.y = trans.position.y;
            target.z = trans.position.z;

            // Lerp with factor speed times deltaTime eases toward the target; currentSpeed is
            // capped at 7 by GameSpeedCallback, so at 60 fps the factor stays about 0.12 and never
            // overshoots.
            trans.position = Vector3.Lerp(trans.position, target, currentSpeed * Time.deltaTime);
        }
        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameStateManager.speedyChanged -= GameSpeedCallback;
        }
        void GameStateCallback(GameState gameState)
        {
            switch(gameState)
            {
                case GameState.START:
                    enabled = true;
                    currentSpeed = followSpeed;
                    currentOffsetX = offsetX;
                    trans.localEulerAngles = Vector3.zero;
                    break;
                // Kills the hit shake and resets rotation, then slides the offset to 4 over one
                // second before the camera stops following.
                case GameState.LOSE:
                    if (shakeOnHitTweener != null)
                        shakeOnHitTweener.Kill();
                    trans.localEulerAngles = Vector3.zero;
                    DOTween.To(() => currentOffsetX, x => currentOffsetX = x, 4f, 1).OnComplete(() =>
                        {
                            enabled = false;
                        });
                    break;
                case GameState.COMEOUTPORTAL:
                    trans.localEulerAngles = Vector3.zero;
                    break;
                // Stops following and zooms in to size 3.5; BackgroundManager errors are swallowed
                // so a missing background never blocks the zoom.
                case GameState.FINISHBOSS:
                    enabled = false;
                    DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, 3.5f, 1);
                    try
                    {
                        BackgroundManager.Instance.ZoomInOnFinishBoss();
                    }
                    catch
                    {
                    }
                    break;
                // Restores the screen-ratio size computed in SetOrthographicSize rather than a
                // fixed value.
                case GameState.BOSSEXPLOSE:
                    enabled = true;
                    DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, orthographicSize, 1);
                    try
                    {
                        BackgroundManager.Instance.ZoomOutOnBossExplose();
                    }
                    catch
                    {
                    }
                    if (shakeSwipeParty != null)
                    {
                        shakeSwipeParty.Kill();
                        trans.eulerAngles = Vector3.zero;
                    }
                    break;
                case GameState.CLEARSTAGE:
                    enabled = false;
                    break;
            }
        }
        /// <summary>
        /// When baseSpeed is true the factor rescales the lasting follow speed; otherwise it only
        /// scales currentSpeed temporarily, e.g. slow motion, and the next START or base change
        /// restores it. Both are clamped to 7.
        /// </summary>
        void GameSpeedCallback(float factor, bool baseSpeed)
        {
            if (baseSpeed)
            {
                followSpeed = this.baseSpeed * factor;
                if (followSpeed > 7f)
                {
                    followSpeed = 7f;
                }
                currentSpeed = followSpeed;
            }
            else
            {
                currentSpeed = followSpeed * factor;
                if (currentSpeed > 7f)
                {
                    currentSpeed = 7f;
                }
            }
        }
        /// <summary>
        /// Sets the size of the orthographic.
        /// </summary>
        void SetOrthographicSize()
        {
            // Size shrinks as the screen widens, e.g. 16:9 gives -2.22*1.78+7.96, about 4.01;
            // camera y is then set to half the size minus 2, about 0.
            orthographicSize = -2.22f * ((float)Screen.width / Screen.height) + 7.96f;
            Camera.main.orthographicSize = orthographicSize;  
            trans.position = new Vector3(trans.position.x, 0.5f * orthographicSize - 2, trans.position.z);
        }
        /// <summary>
        /// Finds the player transform.
        /// </summary>
        /// <returns>The player transform.</returns>
        System.Collections.IEnumerator GetPlayerTransform()
        {
            // Polls every 0.5 s because the player may not exist yet; exceptions from an unready
            // cacher are treated as "not found".
            while (playerTrans == null)
            {
                try
                {
                    playerTrans = ComponentCacher.Instance.PlayerMovement.trans;
                }
                catch
                {
                }
                if (playerTrans == null)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                else
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Shakes the game object. On hit objective, camera will be shake.
        /// </summary>
        public void ShakeOnHit()
        {
            // A running shake is killed and rotation zeroed first so shakes never stack and leave
            // the camera tilted.
            if (shakeOnHitTweener != null)
            {
                shakeOnHitTweener.Kill();
                trans.localEulerAngles = Vector3.zero;
            }
            shakeOnHitTweener = trans.DOShakeRotation(durationShake, new Vector3(strength, 0f, 0f), vibrato, 0f);
			SoundManager.Instance.Vibrate();
        }
        /// <summary>
        /// Unlike ShakeOnHit, rotation is not reset here; BOSSEXPLOSE does that when it kills this
        /// shake.
        /// </summary>
        public void ShakeOnSwipeParty()
        {
            if (shakeSwipeParty != null)
            {
                shakeSwipeParty.Kill();
            }
            shakeSwipeParty = trans.DOShakeRotation(durationShake, new Vector3(0f, strength, 0f), vibrato, 0f);
        }
    }
}
