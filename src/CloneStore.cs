/*
 * Asset that holds a list of transforms, creatable from the Assets menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class CloneStore : ScriptableObject {

	public List<Transform> listCloneTransform;

}
