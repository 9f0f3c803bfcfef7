/*
 * Keeps one registered instance per concrete manager type, reachable through the static Instance
 * property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SingletonManager<SingletonType> : MonoBehaviour
{
	/////////////////////////////////////////////////////////////
	// Variables
	/////////////////////////////////////////////////////////////

	// Static
	private static Dictionary<Type, object> SingletonMap = new Dictionary<Type, object>();

	/////////////////////////////////////////////////////////////
	// Methods
	/////////////////////////////////////////////////////////////

	public static SingletonType Instance
	{
		get
		{
			// Throws if no instance of this type has run Awake yet; the key matches because each
			// subclass passes itself as SingletonType.
			return (SingletonType)SingletonMap[typeof(SingletonType)];
		}
	}

	// shared

	public void Awake()
	{
		// A later Awake, such as one in a newly loaded scene, replaces the earlier entry.
		if (SingletonMap.ContainsKey(GetType()))
			SingletonMap.Remove(GetType());

		SingletonMap.Add(GetType(), this);
	}
}
