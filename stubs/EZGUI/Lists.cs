// Stand-in for EZ GUI's UIScrollList and UIListItem: a list of items made from a prefab under the
// list object, one selected item, and a value-changed delegate called when a tap selects an item.
// Nothing scrolls. An item's GameObject is named after its text, so the host can tap it by name.
using System.Collections.Generic;
using UnityEngine;

public class UIListItem : UIButton
{
	internal UIScrollList list;

	// Position in the list, from 0; -1 outside a list.
	public int Index
	{
		get { return list != null ? list.items.IndexOf(this) : -1; }
	}

	protected override void Clicked()
	{
		base.Clicked();
		if (list != null)
			list.Pick(this);
	}
}

public class UIScrollList : MonoBehaviour
{
	internal List<UIListItem> items = new List<UIListItem>();
	UIListItem selected;
	EZValueChangedDelegate changeDelegate;

	public UIListItem SelectedItem
	{
		get { return selected; }
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public UIListItem CreateItem(GameObject prefab, string text)
	{
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = text;
		go.transform.parent = transform;
		UIListItem item = go.GetComponent<UIListItem>();
		item.list = this;
		item.Text = text;
		items.Add(item);
		return item;
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (UIListItem item in items)
				if (item != null)
					Destroy(item.gameObject);
		items.Clear();
		selected = null;
	}

	public void SetSelectedItem(int index)
	{
		selected = items[index];
	}

	internal void Pick(UIListItem item)
	{
		selected = item;
		if (changeDelegate != null)
			changeDelegate(item);
	}
}
