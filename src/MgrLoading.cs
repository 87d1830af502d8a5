/*
 * Loads a scene from an asset bundle in StreamingAssets/Scenes, passing through the "Loading"
 * scene with white fades between steps.
 */
using UnityEngine;
using System.Collections;

public class MgrLoading : MonoBehaviour
{
	string _URL;

	protected virtual void Awake()
	{
		_URL= "file://"+Application.streamingAssetsPath+"/Scenes/";

		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			_URL= Application.streamingAssetsPath+"/Scenes/";
			break;
		}

	}

	public void LoadLevel(string levelName,float waitTime=0)
	{
		StartCoroutine(IE_LoadLevel(levelName,waitTime));
	}

	WWW _Stream;
	AsyncOperation _Asy;

	public IEnumerator IE_LoadLevel(string levelName,float waitTime)
	{
		string url=_URL+levelName+".unity3d";
		_Stream=WWW.LoadFromCacheOrDownload(url, 0);
		yield return new WaitForSeconds(waitTime);

		FadeScene.FadeOut();

		// 0.3 s matches FadeScene's third-of-a-second fade, so the screen is white before the
		// scene swap.
		yield return new WaitForSeconds(0.30f);
		yield return Application.LoadLevelAsync("Loading");
		FadeScene.FadeIn();

		// The download started before the waits, so it runs during them; Unload(false) later keeps
		// the loaded scene's objects.
		yield return _Stream;
		
		if(string.IsNullOrEmpty(_Stream.error))
		{
			AssetBundle bundle=_Stream.assetBundle;
			
			FadeScene.FadeOut();
			
			yield return Application.LoadLevelAsync(levelName);
			
			FadeScene.FadeIn();
			
			bundle.Unload(false);
		}
		else 
		{
			Debug.LogError(_Stream.error);
		}
		_Stream.Dispose();



	}




}
