/*
 * Holds one store entry's public fields, each with a default, and builds a one-line bracketed text
 * summary of them.
 */
using UnityEngine;

public class StoreItem
{
	public string title = string.Empty;
	public int amount = 10;
	public string type = string.Empty;
	public int amountInInventory = 0;
	public int cost = 0;
	public Sprite icon = null;
	public bool isSelected = false;
	public string description = string.Empty;

	public override string ToString ()
	{
		// Concatenates title, amountInInventory, cost, type and description; icon, isSelected and
		// amount are left out of the summary.
		return "[StoreItem title: " + this.title + " , amount: " 
			+ this.amountInInventory + ", cost: " + this.cost + ", type: " 
				+ this.type +  " ,description " + this.description + " ] ";
	}
}
