/*
 * Follow behaviour for a companion. Each Update first sets moveDirection to the vector from the
 * companion to its target, then translates by that vector times currentSpeed and deltaTime. For
 * flying pets the target is the player position plus offsetWayPoint; ground pets track only the
 * player's x and stay at yGround. Because the vector is not normalized, the companion moves faster
 * when far away and slows as it closes in.
 */
using UnityEngine;

namespace Gameplay
{
    public class CompanionFollowState : ICompanionState
    {
        CompanionController controller;

        public CompanionFollowState(CompanionController companionController)
        {
            controller = companionController;
        }

        public void Update()
        {
            SetDirection();
            MoveToWaypoint();
        }

        /// <summary>
        /// The transition and waypoint methods have empty bodies; calling them changes nothing.
        /// </summary>
        public void ToFollowState()
        {
        }

        public void ToDisappearState()
        {
        }

        public void SetWaypoint()
        {
        }

        public void SetDirection()
        {
            if (controller.isFlyingPet){
                controller.moveDirection.x = controller.playerTrans.position.x + controller.offsetWayPoint.x - controller.trans.position.x;
                controller.moveDirection.y = controller.playerTrans.position.y + controller.offsetWayPoint.y - controller.trans.position.y;
            }
            else{
                controller.moveDirection.x = controller.playerTrans.position.x + controller.offsetWayPoint.x - controller.trans.position.x;
                // Ground pets ignore the player's y and offsetWayPoint.y and are pulled toward
                // yGround.
                controller.moveDirection.y = controller.yGround - controller.trans.position.y;
            }
        }

        public void MoveToWaypoint()
        {
            // Translate uses the companion's local axes by default, so a rotated companion would
            // move along turned axes.
            controller.trans.Translate(controller.moveDirection * controller.currentSpeed * Time.deltaTime);
        }


    }
}
