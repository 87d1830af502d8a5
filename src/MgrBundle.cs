/*
 * Loads asset bundles from the Prefabs folder under streaming assets and keeps each one by name,
 * so later requests for the same bundle skip the download. IE_LoadAsset has to run as a coroutine
 * after Awake has set the base URL; it hands the named asset to the callback. Clear unloads every
 * kept bundle and empties the cache, so the next request downloads again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads prefab bundles from the streaming-assets Prefabs folder, keeping each bundle loaded once.
/// </summary>
public class MgrBundle : MonoBehaviour
{
	private Dictionary<string, AssetBundle> _Bundles = new Dictionary<string, AssetBundle>();

	string _URL;

	void Awake()
	{
		_URL = "file://" + Application.streamingAssetsPath + "/Prefabs/";

		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			_URL = Application.streamingAssetsPath + "/Prefabs/";
			break;
		}
	}

	public IEnumerator IE_LoadAsset(string bundleName, string assetName, Action<UnityEngine.Object> onLoaded)
	{
		AssetBundle bundle;
		if (!_Bundles.TryGetValue(bundleName, out bundle))
		{
			using (WWW stream = new WWW(_URL + bundleName + ".unity3d"))
			{
				yield return stream;

				if (!string.IsNullOrEmpty(stream.error))
				{
					Debug.LogError(stream.error);
					// On a download error the callback is never called, and nothing is cached, so
					// the next request tries again.
					yield break;
				}
				// Another load of the same bundle may have finished meanwhile.
				if (!_Bundles.TryGetValue(bundleName, out bundle))
				{
					bundle = stream.assetBundle;
					_Bundles[bundleName] = bundle;
				}
			}
		}

		UnityEngine.Object asset = bundle.LoadAsset(assetName);
		if (onLoaded != null)
		{
			onLoaded(asset);
		}
	}

	public void Clear(bool unloadAllLoadedObjects)
	{
		foreach (AssetBundle bundle in _Bundles.Values)
		{
			bundle.Unload(unloadAllLoadedObjects);
		}
		_Bundles.Clear();
	}
}
