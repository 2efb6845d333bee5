/*
 * Measures objects and walks GameObject hierarchies. Mesh sizes come from the MeshFilter's shared
 * mesh bounds, optionally multiplied by the object's own localScale, while collider size comes
 * from world-space bounds. The activation overloads all feed one recursive SetObjectActive, which
 * passes its exclusion lists and a shrinking depth budget down each level.
 */
using UnityEngine;
using System;

public static class UnityUtils
{
	/// <summary>
	/// Only the object's own localScale is applied, not any parent's; e.g. mesh width 2 at
	/// localScale 3 gives 6.
	/// </summary>
	public static Vector3 MeshRealSize(GameObject obj)
	{
		var size = MeshSizeWithoutScale(obj);
		var scale = obj.transform.localScale;
		return new Vector3(scale.x * size.x, scale.y * size.y, scale.z * size.z);
	}
	
	public static Vector3 MeshRealSize(Component obj)
	{
		return MeshRealSize(obj.gameObject);
	}
	
	/// <summary>
	/// bounds is already world-space, so its size is the scaled size; e.g. scale 2 and box width 2
	/// give 4.
	/// </summary>
	public static Vector3 ColliderRealSize(this Collider c)
	{
		return c.bounds.size;
	}

	/// <summary>
	/// Reads local-space bounds of the MeshFilter's shared mesh, so no transform scale is included.
	/// </summary>
	public static Vector3 MeshSizeWithoutScale(GameObject obj)
	{
		var meshFilter = obj.GetComponent<MeshFilter>();
		return meshFilter.sharedMesh.bounds.size;
	}
	
	public static Vector3 MeshSizeWithoutScale(Component obj)
	{
		return MeshSizeWithoutScale(obj.gameObject);
	}
	
	public static void SetChildrenObjectActive(GameObject obj, bool value)
	{
		SetObjectActive(obj, value, true);
	}
	
	/// <summary>
	/// ignoreCurrent skips only this object, so an excluded child's descendants are still switched.
	/// maxDepth counts levels below obj: 1 sets obj and its direct children, which recurse with 0
	/// and stop; -1 never reaches 0 and means no limit.
	/// </summary>
	public static void SetObjectActive(GameObject obj, bool value, bool ignoreCurrent = false,
	                                   Type[] exceptObjectsWithComponents = null, string[] exceptObjectsWithNames = null,
	                                   int maxDepth = -1)
	{
		if (!ignoreCurrent) obj.SetActive(value);

		if (maxDepth == 0) return;
		
		for (var i = 0; i < obj.transform.GetChildCount(); i++)
		{
			var child = obj.transform.GetChild(i).gameObject;
			bool ignore =
				(exceptObjectsWithComponents != null
					&& (LinqExtensions.Any(exceptObjectsWithComponents,
						type => child.GetComponent(type) != null)))
				|| (exceptObjectsWithNames != null
					&& Array.Find(exceptObjectsWithNames, s => s == child.name) != null);
			
			SetObjectActive(child, value, ignore,
			                exceptObjectsWithComponents, exceptObjectsWithNames, maxDepth-1);
		}
	}
	
	public static void SetObjectActive(GameObject obj, bool value,
	                                   Type[] exceptObjectsWithComponents, 
	                                   bool ignoreCurrent = false,
	                                   int maxDepth = -1)
	{
		SetObjectActive(obj, value, ignoreCurrent,
		                exceptObjectsWithComponents, null, maxDepth);
	}
	
	public static void SetObjectActive(GameObject obj, bool value,
	                                   string[] exceptObjectsWithNames,
	                                   bool ignoreCurrent = false,
	                                   int maxDepth = -1)
	{
		SetObjectActive(obj, value, ignoreCurrent,
		                null, exceptObjectsWithNames, maxDepth);
	}
	
	public delegate void ForGameObject(GameObject obj);
	
	public static void ForObjectAndChilds(GameObject obj, ForGameObject operation)
	{
		operation(obj);
		for (var i = 0; i < obj.transform.GetChildCount(); i++)
		{
			var child = obj.transform.GetChild(i).gameObject;
			ForObjectAndChilds(child, operation);
		}
	}
	
	/// <summary>
	/// Pre-order depth-first search that checks the transform itself first and returns the first
	/// match, or null.
	/// </summary>
	public static Transform FindChildByName(this Transform transform, string name)
	{
		if (transform.name == name) return transform;
		
		for (var i = 0; i < transform.GetChildCount(); i++)
		{
			var ret = FindChildByName(transform.GetChild(i), name);
			if (ret != null)
				return ret;
		}
		return null;
	}
}
