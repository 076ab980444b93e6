/*
 * GameObject helpers: depth-first searches of the child tree by name or tag, and an overlap test
 * of two boxes centred on the objects' positions.
 */
using System;
using UnityEngine;

public static class MeldaviaExtensions
{
	public static GameObject FindChildByName(this GameObject go, string name)
	{
		return FindChild(go, child => child.name == name);
	}

	public static GameObject FindChildByTag(this GameObject go, string tag)
	{
		return FindChild(go, child => child.tag == tag);
	}

	static GameObject FindChild(GameObject go, Func<GameObject, bool> match)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			// Each child is tested before its own children, in child order; the object itself is
			// never tested, and null means no match anywhere.
			GameObject found = match(child) ? child : FindChild(child, match);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static bool IntersectBox2D(this GameObject go, Vector2 size, GameObject other, Vector2 otherSize)
	{
		Vector3 a = go.transform.position;
		Vector3 b = other.transform.position;
		// A strict test: boxes 100 and 60 wide overlap only if their centres are less than 80
		// apart in x, so touching edges do not count. Collider offsets are not used.
		return Mathf.Abs(a.x - b.x) < (size.x + otherSize.x) / 2f &&
		       Mathf.Abs(a.y - b.y) < (size.y + otherSize.y) / 2f;
	}

	public static bool IntersectBoxCollider2D(this GameObject go, GameObject other, Vector2 size)
	{
		// go must carry a BoxCollider2D; only its size is used.
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		return go.IntersectBox2D(box.size, other, size);
	}
}
