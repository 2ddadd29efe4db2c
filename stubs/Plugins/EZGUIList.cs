// Stand-in for the EZ GUI asset's scroll list and list items (Above and Beyond Software), which cannot be had here.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }
	public void AddChild(GameObject go) { if (go.transform.parent != transform) go.transform.parent = transform; }
}

// Items are kept in order as children of the list; item i sits at ScrollPosition i/(Count-1). No layout, no clipping.
public class UIScrollList : MonoBehaviour
{
	public delegate void ItemSnappedDelegate(IUIListObject item);

	readonly List<IUIListObject> m_Items = new List<IUIListObject>();
	ItemSnappedDelegate m_Snapped;
	IUIListObject m_SnappedItem;
	float m_Pos, m_ScrollFrom, m_ScrollTo, m_ScrollTime, m_ScrollElapsed;
	bool m_Scrolling, m_Enabled = true;

	public int Count { get { return m_Items.Count; } }
	public IUIListObject SnappedItem { get { return m_SnappedItem; } }
	public bool controlIsEnabled { get { return m_Enabled; } set { m_Enabled = value; } }
	public float ScrollPosition
	{
		get { return m_Pos; }
		set { m_Scrolling = false; m_Pos = Mathf.Clamp01(value); }
	}

	public IUIListObject GetItem(int i) { return i >= 0 && i < m_Items.Count ? m_Items[i] : null; }

	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		return go ? AddItem(go) : null;
	}

	// the item's own UIListItemContainer, added when it has none
	public UIListItemContainer AddItem(GameObject go)
	{
		UIListItemContainer c = go.GetComponent<UIListItemContainer>();
		if (!c) c = go.AddComponent(typeof(UIListItemContainer)) as UIListItemContainer;
		AddItem(c);
		return c;
	}

	public void AddItem(IUIListObject item)
	{
		item.Index = m_Items.Count;
		m_Items.Add(item);
		item.gameObject.transform.parent = transform;
	}

	public void ClearList(bool destroy)
	{
		foreach (IUIListObject item in m_Items)
		{
			GameObject go = item.gameObject;
			if (!go) continue;
			if (destroy) Destroy(go);
			else go.transform.parent = null;
		}
		m_Items.Clear();
		m_SnappedItem = null;
		m_Scrolling = false;
		m_Pos = 0;
	}

	public void AddItemSnappedDelegate(ItemSnappedDelegate d) { m_Snapped += d; }
	public void RemoveItemSnappedDelegate(ItemSnappedDelegate d) { m_Snapped -= d; }

	// Snaps to the item at once and moves ScrollPosition there over `time` seconds of game time.
	public void ScrollToItem(int index, float time)
	{
		if (index < 0 || index >= m_Items.Count) return;
		float target = ItemPosition(index);
		if (time <= 0) m_Pos = target;
		else { m_ScrollFrom = m_Pos; m_ScrollTo = target; m_ScrollTime = time; m_ScrollElapsed = 0; m_Scrolling = true; }
		Snap(index);
	}

	// Host API: what a swipe that ends on item `index` does.
	public bool SnapTo(int index)
	{
		if (!m_Enabled || UIManager.blockInput || !gameObject.activeInHierarchy || index < 0 || index >= m_Items.Count) return false;
		ScrollPosition = ItemPosition(index);
		Snap(index);
		return true;
	}

	void Snap(int index)
	{
		m_SnappedItem = m_Items[index];
		if (m_Snapped != null) m_Snapped(m_SnappedItem);
	}

	float ItemPosition(int index) { return m_Items.Count > 1 ? (float)index / (m_Items.Count - 1) : 0; }

	protected void Update()
	{
		if (!m_Scrolling) return;
		m_ScrollElapsed += Time.deltaTime;
		float t = Mathf.Clamp01(m_ScrollElapsed / m_ScrollTime);
		m_Pos = m_ScrollFrom + (m_ScrollTo - m_ScrollFrom) * t;
		if (t >= 1) m_Scrolling = false;
	}
}
