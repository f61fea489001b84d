/*
 * An editor context-menu action that replaces a GroupOfGold's positions with the local positions
 * of each SpriteRenderer under this object, itself included, then calls SetDirty2 on it.
 */
using UnityEngine;

public class GroupGoldCreater : MonoBehaviour
{
    public GroupOfGold groupOfGold;

    [ContextMenu("Create Group")]
    void CreateGroupOfGold()
    {
       
        groupOfGold.ListGoldPosition.Clear();
        SpriteRenderer[] listGold = this.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < listGold.Length; i++)
        {
            groupOfGold.ListGoldPosition.Add(listGold[i].transform.localPosition);
        }
        groupOfGold.SetDirty2();
    }

}
