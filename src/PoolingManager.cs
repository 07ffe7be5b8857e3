using System.Collections.Generic;
using UnityEngine;
using FPSWeapons;

/// <summary>
/// Keeps copies of a prefab per PoolObjectType under this object and hands out a free one.
/// </summary>
public class PoolingManager : MonoBehaviour
{
	[System.Serializable]
	public class Pool
	{
		public PoolObjectType type;
		public GameObject prefab;
		public List<GameObject> objects = new List<GameObject>();
	}

	public static PoolingManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<PoolingManager>();
			}

			return _instance;
		}
	}

	public List<Pool> pools;

	private static PoolingManager _instance;

	/// <summary>
	/// Returns an inactive copy placed there; a new copy is made when none is free.
	/// </summary>
	public GameObject getPoolPrefab(PoolObjectType type, Vector3 position, Quaternion rotation)
	{
		Pool pool = pools.Find(p => p.type.Equals(type));
		GameObject obj = pool.objects.Find(o => o && !o.activeSelf);
		if (!obj)
		{
			obj = Instantiate(pool.prefab, position, rotation);
			obj.transform.SetParent(transform);
			pool.objects.Add(obj);
		}
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		return obj;
	}
}
