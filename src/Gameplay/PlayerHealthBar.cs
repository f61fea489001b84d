/*
 * Draws health as a row of slots holding fill icons, and when health is set it toggles only the
 * icons that change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class PlayerHealthBar : MonoBehaviour
    {
        public RectTransform rectArrow;

        private int currentHealth;

        public List<GameObject> listSlotHealthUnit;
        public List<GameObject> listIconHealthUnit;

        public void SetMaxHealth(int maxHealth)
        {
            // Activates the first maxHealth slots, leaves any slots beyond as they are, and throws
            // if maxHealth exceeds the list size.
            for (int i = 0; i < maxHealth; i++)
            {
                listSlotHealthUnit[i].SetActive(true);
            }
            // Places the arrow after the last slot at 32 units per slot: 3 health gives x = 3*32 -
            // 35 = 61.
            rectArrow.anchoredPosition3D = new Vector3(maxHealth * 32f - 35f, 0, 0);
        }

        public int CurrentHealth
        {
            set
            {
                // Only the difference is toggled: going from 2 to 4 turns on icons 2 and 3, going
                // from 4 to 1 turns off icons 1 to 3, and an equal value changes nothing.
                if (currentHealth < value)
                {
                    for (int i = currentHealth; i < value; i++)
                    {
                        listIconHealthUnit[i].SetActive(true);
                    }
                }
                else
                {
                    for (int i = value; i < currentHealth; i++)
                    {
                        listIconHealthUnit[i].SetActive(false);
                    }
                }
                currentHealth = value;
            }

            get
            {
                return currentHealth;
            }
        }

    }
}
