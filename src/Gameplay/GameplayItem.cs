/*
 * Announces item pickups through a static event that carries the item type and its bonusValue,
 * then plays a pickup sound that matches the type.
 */
using UnityEngine;

namespace Gameplay
{
    public class GameplayItem : MonoBehaviour
    {

        public delegate void GotItem(EGameplayItem item, float value);
        public static event GotItem gotItem;

        public EGameplayItem gameplayItem;
        public float bonusValue = 1.0f;

        /// <summary>
        /// When no handler is subscribed, nothing happens, not even the sound. Gold plays the gold
        /// sound, the seven listed power-up types share the item sound, and any other type stays
        /// silent.
        /// </summary>
        public void InvokeGotItemEvent()
        {
            if(gotItem!= null)
            {
                // Phat su kien gotItem
                gotItem(gameplayItem, bonusValue);

                // Phat la song tuy theo mon do lay duoc
                switch (gameplayItem) 
                {
                    case EGameplayItem.GOLD:
                        SoundManager.Instance.MakeSFXGoldSound(0);
                        break;
                    case EGameplayItem.DUALSCORE:
                    case EGameplayItem.DUALGOLD:
                    case EGameplayItem.STAMINA:
                    case EGameplayItem.MAGNET:
                    case EGameplayItem.PLUSHEALTH:
                    case EGameplayItem.FIRETAIL:
                    case EGameplayItem.ICESTONE:
                        SoundManager.Instance.MakeSFXItemSound();
                        break;
                    default:
                        break;
                }
            }
        }
       
    }
}
