/*
 * Keeps one hero model visible in the menu and triggers its Start animation when the game begins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class HeroMenuManager : MonoBehaviour
    {
        public List<Animator> listHero;

        /// <summary>
        /// Starts at 0, so the first selection hides hero 0; selecting the current hero hides it
        /// and then shows it again, leaving it active.
        /// </summary>
        private int currentID;

        private int startClip = Animator.StringToHash("Start");

        public void ActivateSelectedHero(int selectedHero)
        {
            listHero[currentID].gameObject.SetActive(false);
            listHero[selectedHero].gameObject.SetActive(true);
            currentID = selectedHero;
        }

        public void StartGame()
        {
            listHero[currentID].SetTrigger(startClip);
        }
    }
}
