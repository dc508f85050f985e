/*
 * Pools hit-effect objects by hit type and effect name. GetParticle creates the pool on demand.
 * Get hands out a pooled instance or instantiates the prefab, which is loaded once from the
 * effects bundle and cached. ReturnToPool deactivates an instance and stores it under the same
 * type and name. Objects of a type and name pair can only be returned after Get has run for that
 * pair, since Get creates its list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitParticlePoolSystem : MonoBehaviour
{
	#region 定义
	public static HitParticlePoolSystem ins;

	public enum HitParticleHitType
	{
		None,
		Ship,
		Sea
	}

	//类型和类别名种类的双重字典，value is Dictionary Type 内取对象
	private Dictionary<HitParticleHitType,Dictionary<string,Wars_HitParticles>> m_HitParticleTypes = new Dictionary<HitParticleHitType, Dictionary<string, Wars_HitParticles>> ();

	//缓存管理,第一维是类型，第二维是类别名种类，第三维是碎片对象
	private Dictionary<HitParticleHitType, Dictionary<string, List<Wars_HitParticles>>> m_CacheInfoDic = new Dictionary<HitParticleHitType, Dictionary<string, List<Wars_HitParticles>>>();
	/// <summary>
	/// Scratch fields reused by Get; each path through Get sets them before reading them.
	/// </summary>
	private Wars_HitParticles returnParticle;
	private Wars_HitParticles particlePrefab;
	private Dictionary<string,Wars_HitParticles> classDic;

	//缓存所有加载好的特效资源
	private Dictionary<string,object> _particleResourceCache = new Dictionary<string, object>();
	#endregion

	private void Awake()
	{
		// The first instance to wake wins; later ones leave ins alone.
		if (ins == null)
		{
			ins = this;
		}
	}

	private void OnDestroy()
	{
		m_HitParticleTypes.Clear();
		m_HitParticleTypes = null;
		m_CacheInfoDic.Clear();
		m_CacheInfoDic = null;
		_particleResourceCache.Clear();
		// With ins cleared, the next GetParticle builds a fresh pool object.
		ins = null;
	}

	public static Wars_HitParticles GetParticle(HitParticleHitType type, string className)
	{
		// Unity's bool conversion also treats a destroyed instance as missing.
		if (!ins)
		{
			ins = new GameObject("HitParticlePoolSystem").AddComponent<HitParticlePoolSystem>();
		}
		return ins.Get(type, className);
	}

	private Wars_HitParticles Get(HitParticleHitType type,string className)
	{
		if (className.Equals(string.Empty))
		{
			DebugHandler.LogError("错误:HitParticlePoolSystem.Get中className为空字符串");
			return null;
		}
		if (m_CacheInfoDic.ContainsKey(type))
		{
			if (m_CacheInfoDic[type].ContainsKey(className))
			{
				if (m_CacheInfoDic[type][className] != null && m_CacheInfoDic[type][className].Count > 0)
				{
					// Takes the oldest returned instance; its type and class are set again because
					// ReturnToPool blanked them.
					returnParticle = m_CacheInfoDic[type][className][0];
					m_CacheInfoDic[type][className].RemoveAt(0);
					returnParticle.type = type;
					returnParticle.particleClass = className;
					returnParticle.gameObject.SetActive(true);

					return returnParticle;
				}
			}
		}

		//类型并入字典

		if (!m_HitParticleTypes.ContainsKey(type))
		{
			// For the first effect of a type, the class dictionary is added only after the prefab
			// loads, so a failed load leaves no empty entry.
			classDic = new Dictionary<string, Wars_HitParticles>();
			//读取类别
			GameObject effect = _loadParticleResource(className) as GameObject;
			particlePrefab = effect == null ? null : effect.GetComponent<Wars_HitParticles>();
			if (particlePrefab == null)
			{
				DebugHandler.LogError("错误:Bundle的effects中找不到" + className + "这项,或该GameObject无Wars_HitParticles组件!");
				return null;
			}
			classDic.Add(className, particlePrefab);
			m_HitParticleTypes.Add(type, classDic);
		}
		else
		{
			if (!m_HitParticleTypes[type].ContainsKey(className))
			{
				GameObject effect = _loadParticleResource(className) as GameObject;
				particlePrefab = effect == null ? null : effect.GetComponent<Wars_HitParticles>();
				if (particlePrefab == null)
				{
					DebugHandler.LogError("错误:Bundle的effects中找不到" + className + "这项,或该GameObject无Wars_HitParticles组件!");
					return null;
				}
				m_HitParticleTypes[type].Add(className, particlePrefab);
			}
			else
			{
				particlePrefab = m_HitParticleTypes[type][className];
			}
		}

		//第二维字典并入字典
		if (!m_CacheInfoDic.ContainsKey(type))
		{
			// Makes sure a pool list exists, so ReturnToPool can index it for this pair.
			m_CacheInfoDic.Add(type, new Dictionary<string, List<Wars_HitParticles>>());
		}

		if (!m_CacheInfoDic[type].ContainsKey(className))
		{
			m_CacheInfoDic[type].Add(className, new List<Wars_HitParticles>());
		}
		// The pool is empty, so a new instance is made; the pool grows only through ReturnToPool.
		returnParticle = Instantiate(particlePrefab);
		returnParticle.type = type;
		returnParticle.particleClass = className;
		returnParticle.gameObject.SetActive(true);
		return returnParticle;
	}

	private object _loadParticleResource(string fileName)
	{
		object result = null;
		if (!_particleResourceCache.ContainsKey(fileName))//没有就读取
		{
			// A failed load is not cached, so it is tried again on the next call.
			result = Wars_Values.ab_handler.LoadObject (LoadAssetType.effects, fileName, false);

			if (result == null)
			{
				DebugHandler.LogError("Load particle Is Error: " + fileName);
				return null;
			}

			_particleResourceCache.Add (fileName, result);

			return result;
		}

		return _particleResourceCache[fileName];
	}

	/// <summary>
	/// Uses the type and class passed in, not the particle's own fields, which are blanked first.
	/// </summary>
	public void ReturnToPool(HitParticleHitType type,string particleClass, Wars_HitParticles particleData)
	{
		particleData.type = HitParticleHitType.None;
		particleData.particleClass = string.Empty;
		m_CacheInfoDic[type][particleClass].Add(particleData);
		particleData.gameObject.SetActive(false);
	}

}
