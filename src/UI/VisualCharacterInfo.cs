using System;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Inspector-wired icons for one hero of the hero screen.
    /// </summary>
    [Serializable]
    public class VisualCharacterInfo
    {
        public GameObject iconLock;
        public GameObject iconSelected;
    }
}
