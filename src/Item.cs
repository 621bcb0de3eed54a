/*
 * Plain data structs holding an item's name, levels and text, plus an array wrapper.
 */
using UnityEngine;
public struct Item{
	public string itemName;
	public int atkLv;
	public int skillLv;
	public string name;
	public string desc;
}
public struct Items {
	public Item[] item;
}
