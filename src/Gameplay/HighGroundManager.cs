/*
 * Prebuilds pools of raised-ground pieces in Awake: 10 copies of the first prefab, 8 of the second
 * and 5 of the third, with each copy's transform added to the matching list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
    public class HighGroundManager : MonoBehaviour
    {
        public GameObject highGround1;
        public GameObject highGround2;
        public GameObject highGround3;

        public List<Transform> poolHighGround1;
        public List<Transform> poolHighGround2;
        public List<Transform> poolHighGround3;

        void Awake()
        {
            GenerateHighGround();
        }

        void GenerateHighGround()
        {
            // Instances are appended, so any entries already set in a list through the Inspector
            // stay ahead of them.
            for (int i = 0; i < 10; i++)
            {
                GameObject highGroundTemp = Instantiate(highGround1);
                poolHighGround1.Add(highGroundTemp.transform);
            }

            for (int i = 0; i < 8; i++)
            {
                GameObject highGroundTemp = Instantiate(highGround2);
                poolHighGround2.Add(highGroundTemp.transform);
            }

            for (int i = 0; i < 5; i++)
            {
                GameObject highGroundTemp = Instantiate(highGround3);
                poolHighGround3.Add(highGroundTemp.transform);
            }
        }
    }
}
