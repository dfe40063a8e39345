/*
 * Keeps, per prefab name, a set of instantiated copies split into a free list and an in-use list,
 * so objects can be handed out and given back instead of being created and destroyed.
 * AddPrefabToPool registers a name and starts loading the prefab. When the load ends, LoadData
 * fills the free list with a buffer of inactive copies and runs the queued load callbacks. Every
 * GetObjectForType overload ends in GetBaseObjectForType, which takes a free copy, makes a new one
 * or reuses the oldest in-use one, and then calls ActivatePoolObject to place it and move it to
 * the used list. PoolObject reverses this through DesactivatePoolObject. Objects find their pool
 * by their GameObject name, so a copy must keep the name it was given at creation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;

/**
	@brief PoolManager Class
	@detail This Manager manage the pool for all objects need to use pool
*/
namespace BelmeZa
{
	[AllalorManager]
	public class PoolManager : UnityBehaviour 
	{
		/********************************************************************
		*	Structure
		*******************************************************************/
		public class ObjectPool
		{

			public GameObject	m_Prefab;
			public List<GameObject> m_FreePooledObjects;
			public List<GameObject> m_UsedPooledObjects;
			/// <summary>
			/// Number of inactive copies LoadData creates once the prefab has loaded.
			/// </summary>
			public int			m_AmountToBuffer;
			/// <summary>
			/// Count of AddPrefabToPool calls for this name not yet matched by
			/// RemovePrefabFromPool. The pool is destroyed when the count drops to zero.
			/// </summary>
			public int			m_QtyRequestOnObject;
			/// <summary>
			/// Multicast callback run with the pool name when loading ends. Callbacks registered
			/// after the prefab has loaded are called at once instead and never added here.
			/// </summary>
			public Action<string> m_OnLoadComplete;

			public ObjectPool()
			{
				m_Prefab = null;
				m_FreePooledObjects 	= new List<GameObject>();
				m_UsedPooledObjects 	= new List<GameObject>();
				m_AmountToBuffer 		= 0;
				// Starts at 1 because creating the pool counts as the first request.
				m_QtyRequestOnObject 	= 1;
				m_OnLoadComplete 		= null;
			}

			public ObjectPool(int a_AmountToBuffer, Action<string> a_OnLoadComplete)
			{
				m_Prefab = null;
				m_FreePooledObjects 	= new List<GameObject>();
				m_UsedPooledObjects 	= new List<GameObject>();
				m_AmountToBuffer 		= a_AmountToBuffer;
				m_QtyRequestOnObject 	= 1;
				m_OnLoadComplete 		= a_OnLoadComplete;
			}

			/// <summary>
			/// The two list fields are assigned by reference, so this pool and the source share the
			/// same free and used lists.
			/// </summary>
			public ObjectPool(ObjectPool a_ObjectPool)
			{
				m_Prefab 				= a_ObjectPool.m_Prefab;
				m_FreePooledObjects 	= a_ObjectPool.m_FreePooledObjects;
				m_UsedPooledObjects 	= a_ObjectPool.m_UsedPooledObjects;
				m_AmountToBuffer	 	= a_ObjectPool.m_AmountToBuffer;
				m_QtyRequestOnObject	= a_ObjectPool.m_QtyRequestOnObject;
				m_OnLoadComplete 		= a_ObjectPool.m_OnLoadComplete;
			}
		}
		
		/********************************************************************
		*	Attributes
		*******************************************************************/
		private static PoolManager m_Instance 		= null;

		/// <summary>
		/// Local position, under the manager's transform, where returned objects are parked.
		/// </summary>
		private Vector3 m_OffScreen 				= new Vector3(-1000,-1000,-1000);
		private Dictionary<string,ObjectPool> m_ObjectsPool = new Dictionary<string, ObjectPool>();

		/// <summary>
		/// Buffer size used by the two AddPrefabToPool overloads that take no amount.
		/// </summary>
		public int m_DefaultBufferAmount = 5;
		
		/********************************************************************
		*	Getter / Setter
		*********************************************************************/
		
		public static PoolManager Instance { get{ return m_Instance; } }
		
		/********************************************************************
		*	Unity Function
		********************************************************************/
		protected void Awake () 
		{
			// Only the first PoolManager to wake becomes Instance. Later ones keep running, but
			// Instance still points to the first.
			if(m_Instance == null)
			{
				m_Instance = this;
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Only the name lookup is dropped here. This method does not destroy the pooled
			// GameObjects.
			m_ObjectsPool.Clear();
			m_ObjectsPool = null;
		}
		
		
		/********************************************************************
		*	Public Functions
		*******************************************************************/
		
		public void AddPrefabToPool(RData a_DataInfo)
		{
			AddPrefabToPool(a_DataInfo, null, m_DefaultBufferAmount);
		}

		public void AddPrefabToPool(RData a_DataInfo, Action<string> a_CallbackOnLoadCompleted)
		{
			AddPrefabToPool(a_DataInfo, a_CallbackOnLoadCompleted, m_DefaultBufferAmount);
		}

		public void AddPrefabToPool(RData a_DataInfo, Action<string> a_CallbackOnLoadCompleted, int a_AmountBuffer)
		{
			// A repeat registration only raises the request count. Example: adding "Bullet" twice
			// leaves one pool with a count of 2 and one load.
			if(m_ObjectsPool.ContainsKey(a_DataInfo.name))
			{
				m_ObjectsPool[a_DataInfo.name].m_QtyRequestOnObject++;
				if(a_CallbackOnLoadCompleted != null)
				{
					// A null prefab means the load is still running, so the callback waits on the
					// pool's delegate.
					if(m_ObjectsPool[a_DataInfo.name].m_Prefab != null)
					{
						a_CallbackOnLoadCompleted(a_DataInfo.name);
					}
					else
					{
						m_ObjectsPool[a_DataInfo.name].m_OnLoadComplete += a_CallbackOnLoadCompleted;
					}
				}
			}
			else
			{
				
				// The entry is added before loading starts. Requests made during the load then
				// find it, and GetBaseObjectForType returns null for it until the prefab is set.
				ObjectPool newPoolObject = new ObjectPool(a_AmountBuffer, a_CallbackOnLoadCompleted);
				m_ObjectsPool.Add(a_DataInfo.name, newPoolObject);
				this.StartCoroutineAdvanced(LoadData(a_DataInfo));
			}
		}
		
		public void RemovePrefabFromPool(string a_Name)
		{
			RemovePrefabFromPool(a_Name, true);
		}
		
		public void RemovePrefabFromPool(string a_Name, bool a_IncludedUsedObject)
		{
			if(m_ObjectsPool.ContainsKey(a_Name) == true)
			{
				ObjectPool currentPool = m_ObjectsPool[a_Name];
				// The count is decremented first and then compared. Example: with a count of 2,
				// the first call leaves 1 and keeps the pool, and the second call reaches 0 and
				// destroys it.
				if((currentPool.m_QtyRequestOnObject = currentPool.m_QtyRequestOnObject-1) <= 0)
				{
					DestroyObjectPool(m_ObjectsPool[a_Name], a_IncludedUsedObject);
					m_ObjectsPool.Remove(a_Name);
				}
			}
		}
		
		public void ClearPool()
		{
			// Entries are fetched by index with ElementAt because removing from a dictionary while
			// enumerating it with foreach throws. Request counts are ignored here, and used
			// objects are destroyed too.
			for(int i = m_ObjectsPool.Count-1; i >= 0; i--)
			{
				KeyValuePair<string, ObjectPool> currentValue = m_ObjectsPool.ElementAt(i);
				DestroyObjectPool(currentValue.Value, true);
				m_ObjectsPool.Remove(currentValue.Key);
			}
		}
		
		#region PoolManaging
		//PoolObject for all
		public void PoolObject(GameObject a_Object)
		{
			PoolObject(a_Object, false);
		}
		
		//PoolObject for all
		public void PoolObject(GameObject a_Object, bool a_Activate)
		{
			// With a_Activate true the object is parked and listed as free but left active.
			IPoolObject componentPool = DesactivatePoolObject(a_Object, a_Activate);
			
			if(componentPool != null)
				componentPool.OnPool();
		}
		
		public GameObject GetObjectForType(string a_Name)
		{
			return GetObjectForType(a_Name, false);
		}

		/// <summary>
		/// This path goes through the Transform overload below, so the object's scale is set to
		/// one.
		/// </summary>
		public GameObject GetObjectForType(string a_Name, Transform a_Transform)
		{
			return GetObjectForType(a_Name, a_Transform, true, false);
		}

		/// <summary>
		/// Always activates the object it hands out.
		/// </summary>
		public GameObject GetObjectForType(string a_Name, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, Vector3.zero, Vector3.zero, Quaternion.identity, null, true, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, bool a_Activate, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, Vector3.zero, Vector3.zero, Quaternion.identity, null, a_Activate, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Quaternion a_Rotation)
		{
			return GetBaseObjectForType(a_Name, a_Position, Vector3.zero, a_Rotation, null, true, false);
		}
		
		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Quaternion a_Rotation, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, Vector3.zero, a_Rotation, null, true, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation)
		{
			return GetBaseObjectForType(a_Name, a_Position, a_Scale, a_Rotation, null, true, false);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, a_Scale, a_Rotation, null, true, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation, bool a_Activate, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, a_Scale, a_Rotation, null, a_Activate, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Quaternion a_Rotation, bool a_Activate, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, Vector3.zero, a_Rotation, null, a_Activate, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Transform a_Transform, bool a_Activate, bool a_OnlyPool)
		{
			// Passes a scale of one, which resets the object's scale. The other overloads pass
			// zero, which keeps the object's current scale.
			return GetBaseObjectForType(a_Name, Vector3.zero, Vector3.one, Quaternion.identity, a_Transform, a_Activate, a_OnlyPool);
		}
		
		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Quaternion a_Rotation, Transform a_Transform, bool a_Activate, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, Vector3.zero, a_Rotation, a_Transform, a_Activate, a_OnlyPool);
		}

		public GameObject GetObjectForType(string a_Name, Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation, Transform a_Transform, bool a_Activate, bool a_OnlyPool)
		{
			return GetBaseObjectForType(a_Name, a_Position, a_Scale, a_Rotation, a_Transform, a_Activate, a_OnlyPool);
		}
		
		public GameObject[] GetUsePoolObject(string a_Name)
		{
			if(m_ObjectsPool.ContainsKey(a_Name))
			{
				// ToArray returns a new array, so changing it does not change the pool's used
				// list.
				return m_ObjectsPool[a_Name].m_UsedPooledObjects.ToArray();
			}
			else return null;
		}
		
		public int GetUsePoolObjectCount(string a_Name)
		{
			if(m_ObjectsPool.ContainsKey(a_Name))
			{
				return m_ObjectsPool[a_Name].m_UsedPooledObjects.Count;
			}
			
			// Returns -1 for an unknown name, so callers can tell it apart from a known pool with
			// no objects in use.
			return -1;
		}

		public int GetFreePoolObjectCount(string a_Name)
		{
			
			if(m_ObjectsPool.ContainsKey(a_Name))
			{
				return m_ObjectsPool[a_Name].m_FreePooledObjects.Count;
			}
			
			return -1;
		}
		#endregion

		/********************************************************************
		*	Private Functions
		*******************************************************************/

		private GameObject GetBaseObjectForType(string a_Name, Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation, Transform a_Transform, bool a_Activate, bool a_OnlyPool)
		{
			if(m_ObjectsPool.ContainsKey(a_Name) == true)
			{
				GameObject freeObject = null;

				// The first free copy in the list is handed out.
				if(m_ObjectsPool[a_Name].m_FreePooledObjects.Count > 0)
				{
					freeObject = m_ObjectsPool[a_Name].m_FreePooledObjects[0];
				}
				else if(!a_OnlyPool)
				{
					// A new copy goes into the free list first. The activation below then moves it
					// to the used list. Before the prefab has loaded there is nothing to copy.
					if(m_ObjectsPool[a_Name].m_Prefab == null)
					{
						return null;
					}
					freeObject = AddPrefabLoadedToPool(a_Name ,m_ObjectsPool[a_Name].m_Prefab);
				}
				else
				{
					// When nothing is free and growing is not allowed, the object taken longest
					// ago is reused. Activation adds it again at the end of the used list, so the
					// used count stays the same. With none in use either, there is none to give.
					if(m_ObjectsPool[a_Name].m_UsedPooledObjects.Count == 0)
					{
						return null;
					}
					freeObject = m_ObjectsPool[a_Name].m_UsedPooledObjects[0];
					m_ObjectsPool[a_Name].m_UsedPooledObjects.Remove(freeObject);
				}

				ActivatePoolObject(freeObject ,a_Position, a_Scale, a_Rotation, a_Transform, a_Activate);
				
				return freeObject;
			}

			// An unregistered name logs an error and yields null, whatever the other arguments
			// are.
			Debug.LogError("the Object : " + a_Name + " doesn't exist!");
			
			return null;
		}
		
		private IEnumerator LoadData(RData data)
		{
			// Empty data skips loading, but the callback check at the end still runs.
			if(!RData.IsNullOrEmpty(data))
			{
				yield return data.Load();
				// The pool may have been removed while loading, and a null target means nothing
				// was loaded. In either case no prefab is set and no copies are made.
				if(m_ObjectsPool.ContainsKey(data.name) && data.target != null)
				{
					m_ObjectsPool[data.name].m_Prefab = data.target as GameObject;
					// Each copy is placed in the free list, inactive. Example: with a buffer of 5,
					// five parked copies are free once the load ends.
					for(int i = 0; i < m_ObjectsPool[data.name].m_AmountToBuffer; i++)
					{
						AddPrefabLoadedToPool(data.name ,data.target as GameObject);
					}	
				}
				data.Dispose();
			}
			else
			{
				Debug.LogError("[PoolManager] - LoadData : the RData provided to the pool is empty : " + data.ToString() );
			}

			// Callbacks run whether or not loading succeeded. A listener can check
			// GetFreePoolObjectCount to see whether copies exist.
			if(m_ObjectsPool.ContainsKey(data.name) && m_ObjectsPool[data.name].m_OnLoadComplete != null)
			{
				m_ObjectsPool[data.name].m_OnLoadComplete(data.name);
			}
		}

		private GameObject AddPrefabLoadedToPool(string a_Name, GameObject a_Object)
		{
			return AddPrefabLoadedToPool(a_Name, a_Object, false);
		}

		private GameObject AddPrefabLoadedToPool(string a_Name, GameObject a_Object, bool a_Activate)
		{
			// Instantiate gives the copy a name ending in "(Clone)". The name is reset to the pool
			// key because every later lookup goes through the object's name.
			GameObject tmpObject = (GameObject)Instantiate(a_Object);
			tmpObject.name = a_Name;
			
			// Registers the new copy in the free list and parks it, inactive unless a_Activate is
			// true.
			DesactivatePoolObject(tmpObject, a_Activate);
			
			return tmpObject;
		}
		
		private void ActivatePoolObject(GameObject a_Object , Vector3 a_Position, Vector3 a_Scale, Quaternion a_Rotation, Transform a_Transform, bool a_Activate)
		{
			if(m_ObjectsPool.ContainsKey(a_Object.name))
			{
				// The parent is set before the position so that local values are measured from the
				// new parent.
				a_Object.transform.parent = a_Transform;
				if(a_Activate)a_Object.SetActive(true);
				// With no parent, the position and rotation are applied in world space.
				if(a_Transform == null)
				{
					a_Object.transform.position = a_Position;
					a_Object.transform.rotation = a_Rotation;
				}
				else
				{
					a_Object.transform.localPosition = a_Position;
					a_Object.transform.localRotation = a_Rotation;
				}
				
				// A zero scale means "keep the current scale".
				if(a_Scale != Vector3.zero)a_Object.transform.localScale = a_Scale;
				
				// Appending at the end keeps the used list ordered by hand-out time, which is why
				// index 0 is the oldest one reused.
				m_ObjectsPool[a_Object.name].m_UsedPooledObjects.Add(a_Object);
				if(m_ObjectsPool[a_Object.name].m_FreePooledObjects.Contains(a_Object))
				{
					m_ObjectsPool[a_Object.name].m_FreePooledObjects.Remove(a_Object);
				}
				
				// OnUnpool runs only after the object is placed and listed as used.
				IPoolObject componentPool = (IPoolObject)a_Object.GetComponent(typeof(IPoolObject));
				if(componentPool != null) componentPool.OnUnpool();
			}
			else
			{
				Debug.LogError("the Object : " + a_Object.name + " doesn't exist!");
			}
		}
		
		private IPoolObject DesactivatePoolObject(GameObject a_Object, bool a_Activate)
		{
			// The component is read before the name check, so it is returned even for an unknown
			// name, and PoolObject still calls OnPool on it.
			IPoolObject componentPool = (IPoolObject)a_Object.GetComponent(typeof(IPoolObject));
			if(m_ObjectsPool.ContainsKey(a_Object.name))
			{
				if(!a_Activate)a_Object.SetActive(false);
				// Parenting to the manager, together with the local offset below, parks the object
				// at the same spot under the manager.
				a_Object.transform.parent 			= transform;
				a_Object.transform.localPosition 	= m_OffScreen;
				
				// An object given back twice is listed once, so it is handed out once.
				if(!m_ObjectsPool[a_Object.name].m_FreePooledObjects.Contains(a_Object))
					m_ObjectsPool[a_Object.name].m_FreePooledObjects.Add(a_Object);
				if(m_ObjectsPool[a_Object.name].m_UsedPooledObjects.Contains(a_Object))
				{
					m_ObjectsPool[a_Object.name].m_UsedPooledObjects.Remove(a_Object);
				}
			}
			else
			{
				Debug.LogError("the Object : " + a_Object.name + " doesn't exist!");
			}
			
			return componentPool;
		}
		
		private void DestroyObjectPool(ObjectPool a_ObjectPool, bool a_IncludedUsedObject)
		{
			// Unity's Destroy takes effect at the end of the frame. The list is cleared right
			// away, so the pool stops tracking these objects at once.
			foreach(GameObject pooledObject in a_ObjectPool.m_FreePooledObjects)
			{
				Destroy(pooledObject);
			}
			
			a_ObjectPool.m_FreePooledObjects.Clear();
			a_ObjectPool.m_FreePooledObjects = null;

			// When false, in-use objects stay in the scene but are no longer tracked by any pool.
			if(a_IncludedUsedObject)
			{
				foreach(GameObject pooledObject in a_ObjectPool.m_UsedPooledObjects)
				{
					Destroy(pooledObject);
				}

				a_ObjectPool.m_UsedPooledObjects.Clear();
				a_ObjectPool.m_UsedPooledObjects = null;
			}
		}
	}
}
