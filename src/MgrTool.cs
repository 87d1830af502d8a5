using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Delayed, repeating and random helpers that the scenes share. Everything runs as coroutines on
/// this manager, so StopCoroutines ends them all.
/// </summary>
public class MgrTool : MonoBehaviour
{
	/// <summary>
	/// The repeating calls started by RandomMethod; a call stops once it leaves the pool.
	/// </summary>
	public List<IEnumerator> m_RMPool = new List<IEnumerator>();

	public void YieldMethod(Action method, float delay)
	{
		StartCoroutine(IE_YieldMethod(method, delay));
	}

	private IEnumerator IE_YieldMethod(Action method, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (method != null)
		{
			method();
		}
	}

	/// <summary>
	/// Runs the method again and again, waiting a random min to max seconds before each run, for as
	/// long as the owner lives.
	/// </summary>
	public void RandomMethod(GameObject owner, Action method, float min, float max)
	{
		IEnumerator run = IE_RandomMethod(owner, method, min, max);
		m_RMPool.Add(run);
		StartCoroutine(run);
	}

	private IEnumerator IE_RandomMethod(GameObject owner, Action method, float min, float max)
	{
		// StartCoroutine runs this first step at once, so this run is still the pool's last.
		IEnumerator self = m_RMPool[m_RMPool.Count - 1];
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(min, max));
			if (owner == null || !m_RMPool.Contains(self))
			{
				m_RMPool.Remove(self);
				yield break;
			}
			method();
		}
	}

	/// <summary>
	/// A random int from min to max, max excluded like Random.Range, that is never except.
	/// </summary>
	public int RandomExcept(int min, int max, int except)
	{
		int result;
		do
		{
			result = UnityEngine.Random.Range(min, max);
		}
		while (result == except);
		return result;
	}

	/// <summary>
	/// After the delay, the object swells to 1.2 times its scale and back within 0.2 s.
	/// </summary>
	public void TweenShake(GameObject go, float delay)
	{
		YieldMethod(() =>
		{
			if (go == null)
			{
				return;
			}
			Vector3 startScale = go.transform.localScale;
			TweenScale.Begin(go, 0.1f, startScale * 1.2f);
			YieldMethod(() =>
			{
				if (go != null)
				{
					TweenScale.Begin(go, 0.1f, startScale);
				}
			}, 0.1f);
		}, delay);
	}

	public void StopCoroutines()
	{
		StopAllCoroutines();
	}
}
