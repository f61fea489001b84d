/*
 * Moves a progress marker along a UI bar in proportion to how far the player has run along x since
 * the stage length was set. The player is found by polling, the bar width is read in Awake, and
 * the stage length in ground pieces arrives through DoMove. Game-state events turn the per-frame
 * update on and off, and SWITCHSTAGE puts the marker back at zero.
 */
using UnityEngine;
using System.Collections;

namespace Gameplay
{
    public class MiniVirtualRoad : MonoBehaviour
    {
        float miniRoadLength;
        float realityLength;
        float stageLengthFactor;
        float anchorePosionX;

        Transform playerTrans;

        bool finishedStage;
        float rStartWaypoint;

        public RectTransform rectTransform;

        
        void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
            StartCoroutine(GetPlayerTransform());
            miniRoadLength = GetComponent<RectTransform>().rect.width;
        }

        void Update()
        {
            // Example: a bar 300 wide and DoMove(21) give 399 world units and a factor of about
            // 0.752, so a player 200 units past the start puts the marker at about 150.4.
            anchorePosionX = stageLengthFactor * (playerTrans.position.x - rStartWaypoint);
            // Once past the bar's width the marker stops at its end and stays stopped until
            // SWITCHSTAGE clears the flag.
            if(anchorePosionX > miniRoadLength)
            {
                anchorePosionX = miniRoadLength;
                enabled = false;
                finishedStage = true;
            }

            rectTransform.anchoredPosition3D = new Vector3(anchorePosionX, 0, 0);
        }

        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        /// <summary>
        /// Takes the player's current x as the zero point, so it must be called after
        /// GetPlayerTransform has found the player.
        /// </summary>
        public void DoMove(int nGroundLeft)
        {
            realityLength = nGroundLeft * 19.0f; // 19 la do dai groundbase
            rStartWaypoint = playerTrans.position.x;
            stageLengthFactor = miniRoadLength / realityLength;
        }

        void GameStateCallback(GameState state)
        {
            switch(state)
            {
                // START and COMEOUTPORTAL resume the marker unless it has already reached the end
                // of the bar in this stage.
                case GameState.START:
                    if(!finishedStage)
                    {
                        enabled = true;
                    }
                break;

                case GameState.LOSE:
                    enabled = false;
                break;

                case GameState.SWITCHSTAGE:
                    rectTransform.anchoredPosition3D = Vector3.zero;
                    finishedStage = false;
                break;

                case GameState.COMEOUTPORTAL:
                    if (!finishedStage)
                    {
                        enabled = true;
                    }
                break;
            }
        }

        /// <summary>
        /// Until a PlayerMovement exists, FindObjectOfType returns null, so the .transform access
        /// throws and is caught; the loop retries once per fixed update.
        /// </summary>
        IEnumerator GetPlayerTransform()
        {
            while (playerTrans == null)
            {
                try
                {
                    playerTrans = (FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement).transform;
                }
                catch (System.Exception)
                {
                }


                if (playerTrans == null)
                {
                    yield return new WaitForFixedUpdate();
                }
                else
                {
                    break;
                }
            }
        }
    }
}
