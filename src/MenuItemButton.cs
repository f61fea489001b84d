/*
 * A plain class with no members and no base class beyond object.
 */
using UnityEngine;

public class MenuItemButton{
}
