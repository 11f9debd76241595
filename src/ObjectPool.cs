using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out reusable objects by type, the type being the prefab's name, and takes them back.
/// </summary>
public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;
	public GameObject[] objectPrefabs;
	Dictionary<string, Stack<GameObject>> pooled = new Dictionary<string, Stack<GameObject>>();

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// A pooled object of that type, or a new one unless onlyPooled; null when there is none.
	/// </summary>
	public GameObject GetObjectForType(string objectType, bool onlyPooled, bool active) {
		GameObject obj = null;
		if(pooled.ContainsKey(objectType) && pooled[objectType].Count > 0) {
			obj = pooled[objectType].Pop();
			obj.transform.parent = null;
		}
		else if(!onlyPooled) {
			foreach(GameObject prefab in objectPrefabs) {
				if(prefab.name.Equals(objectType)) {
					obj = Instantiate(prefab);
					obj.name = objectType;
				}
			}
		}
		if(obj != null) {
			obj.SetActive(active);
		}
		return obj;
	}

	public void PoolObject(GameObject obj) {
		if(!pooled.ContainsKey(obj.name)) {
			pooled[obj.name] = new Stack<GameObject>();
		}
		if(!pooled[obj.name].Contains(obj)) {
			obj.SetActive(false);
			obj.transform.parent = transform;
			pooled[obj.name].Push(obj);
		}
	}
}
