/*
 * Shows timed buffs as HUD icons whose cover image fills from 0 to 1 over the buff's duration with
 * DOTween, then runs the caller's action. Each IconDurationShow is one slot. The item overload
 * maps character skill, magnet, double score and double gold to slots 0 to 3, and any other item
 * to the slot tagged with that item. The sprite-only overload takes the first hidden slot. A
 * running tween is killed without completing, so its action is skipped, when a slot is restarted
 * or on a game-state change: entering a portal ends only the character skill, and a reborn clears
 * every slot.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Gameplay
{
    /// <summary>
    /// One HUD slot: the icon, a cover whose fill shows elapsed time, the tween driving that fill,
    /// and the item the slot is tagged for.
    /// </summary>
    [System.Serializable]
    public class IconDurationShow
    {
        public Image skillIcon;
        public Image durationCover;
        /// <summary>
        /// Kept so the fill can be stopped or completed early; Kill(false) stops it without running
        /// OnComplete.
        /// </summary>
        public Tweener durationTweener;
        /// <summary>
        /// Read only by the default branch of the item overload, to find the slot for items without
        /// a fixed index.
        /// </summary>
        public EGameplayItem eGameplayItem;
    }
    public class DurationSkillManager : MonoBehaviour
    {
        public List<IconDurationShow> listIconDuration;

        private void Awake()
        {
            // Subscribes to a static event, released in OnDestroy.
            GameStateManager.gameStateChanged += GameStateCallback;
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.COMEINPORTAL:
                    KillCharacterDurationSkill();
                    break;
                case GameState.REBORN:
                    KillAllTweener();
                    break;
                default:
                    break;
            }
        }

        private void KillAllTweener()
        {
            for (int i = 0; i < listIconDuration.Count; i++)
            {
                // Kill(false) skips OnComplete, so pending buff actions never run after a reborn.
                listIconDuration[i].durationTweener.Kill(false);
                listIconDuration[i].skillIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the first slot whose icon is hidden, and does nothing if every slot is showing; the
        /// slot frees itself when its fill ends.
        /// </summary>
        public void MakeDurationEffect(Sprite skillIcon, float duration, UnityAction action)
        {
            for (int i = 0; i < listIconDuration.Count; i++)
            {
                if (!listIconDuration[i].skillIcon.gameObject.activeSelf)
                {
                    listIconDuration[i].skillIcon.sprite = skillIcon;
                    listIconDuration[i].durationCover.fillAmount = 0f;
                    listIconDuration[i].skillIcon.gameObject.SetActive(true);
                    // The fill reaches 1 after duration seconds; then action runs and the icon
                    // hides, which makes the slot free again.
                    listIconDuration[i].durationTweener = listIconDuration[i].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                    {
                        action();
                        listIconDuration[i].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Starts or restarts the timer for eItem in the slot that belongs to it.
        /// </summary>
        public void MakeDurationEffect(EGameplayItem eItem, Sprite skillIcon, float duration, UnityAction action)
        {
            switch (eItem)
            {
                case EGameplayItem.CHARACTERSKILL:
                    listIconDuration[0].skillIcon.sprite = skillIcon;
                    listIconDuration[0].durationCover.fillAmount = 0f;
                    listIconDuration[0].skillIcon.gameObject.SetActive(true);
                    listIconDuration[0].durationTweener = listIconDuration[0].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                    {
                        action();
                        listIconDuration[0].skillIcon.gameObject.SetActive(false);
                    });
                    break;

                case EGameplayItem.MAGNET:
                    // Picking up a magnet while one runs restarts the fill from 0 and drops the
                    // old action, so the buff ends only once, at the new end time.
                    listIconDuration[1].durationTweener.Kill(false);
                    listIconDuration[1].skillIcon.sprite = skillIcon;
                    listIconDuration[1].durationCover.fillAmount = 0f;
                    listIconDuration[1].skillIcon.gameObject.SetActive(true);
                    listIconDuration[1].durationTweener = listIconDuration[1].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                    {
                        action();
                        listIconDuration[1].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                case EGameplayItem.DUALSCORE:
                    listIconDuration[2].durationTweener.Kill(false);
                    listIconDuration[2].skillIcon.sprite = skillIcon;
                    listIconDuration[2].durationCover.fillAmount = 0f;
                    listIconDuration[2].skillIcon.gameObject.SetActive(true);
                    listIconDuration[2].durationTweener = listIconDuration[2].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                    {
                        action();
                        listIconDuration[2].skillIcon.gameObject.SetActive(false);
                    });
                    break;

                case EGameplayItem.DUALGOLD:
                    listIconDuration[3].durationTweener.Kill(false);
                    listIconDuration[3].skillIcon.sprite = skillIcon;
                    listIconDuration[3].durationCover.fillAmount = 0f;
                    listIconDuration[3].skillIcon.gameObject.SetActive(true);
                    listIconDuration[3].durationTweener = listIconDuration[3].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                    {
                        action();
                        listIconDuration[3].skillIcon.gameObject.SetActive(false);
                    });
                    break;
                default:
                    // Any other item searches for the slot tagged with eItem; if none matches,
                    // nothing is shown.
                    for (int i = 0; i < listIconDuration.Count; i++)
                    {
                        if (listIconDuration[i].eGameplayItem == eItem)
                        {
                            listIconDuration[i].durationTweener.Kill(false);
                            listIconDuration[i].skillIcon.sprite = skillIcon;
                            listIconDuration[i].durationCover.fillAmount = 0f;
                            listIconDuration[i].skillIcon.gameObject.SetActive(true);
                            listIconDuration[i].durationTweener = listIconDuration[i].durationCover.DOFillAmount(1f, duration).OnComplete(() =>
                            {
                                action();
                                listIconDuration[i].skillIcon.gameObject.SetActive(false);
                            });
                            break;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Hides slot 0 and stops its tween without running the skill's end action.
        /// </summary>
        public void KillCharacterDurationSkill()
        {
            listIconDuration[0].skillIcon.gameObject.SetActive(false);
            listIconDuration[0].durationTweener.Kill(false);
        }

        public void KillPowerUpDurationSKill(EGameplayItem eItem)
        {
            switch (eItem)
            {
                case EGameplayItem.MAGNET:
                    // Complete jumps the fill to its end and fires OnComplete, so the magnet's
                    // action runs and its icon hides at once; other items are ignored.
                    listIconDuration[1].durationTweener.Complete();
                    break;
            }
        }
    }
}
