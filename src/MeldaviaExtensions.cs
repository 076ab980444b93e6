using UnityEngine;

public static class MeldaviaExtensions
{
	public static GameObject FindChildByName(this GameObject go, string name)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (child.name == name)
			{
				return child;
			}
			GameObject found = child.FindChildByName(name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static GameObject FindChildByTag(this GameObject go, string tag)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (child.tag == tag)
			{
				return child;
			}
			GameObject found = child.FindChildByTag(tag);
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
		return Mathf.Abs(a.x - b.x) < (size.x + otherSize.x) / 2f &&
		       Mathf.Abs(a.y - b.y) < (size.y + otherSize.y) / 2f;
	}

	public static bool IntersectBoxCollider2D(this GameObject go, GameObject other, Vector2 size)
	{
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		return go.IntersectBox2D(box.size, other, size);
	}
}
