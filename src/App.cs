/*
 * Holds the build's export settings and store links, and acts as a singleton that survives scene
 * loads and owns the game's manager components. Mgr returns the live instance or, when none
 * exists, instantiates the "App" prefab from Resources. Awake empties the asset bundle cache,
 * claims the static slot, gathers or creates the managers, sets 60 frames per second on iOS and
 * Android, then runs the update check. The Huawei calls reach the current Android activity by
 * method name and act only in a HuaWeiFree export.
 */
using UnityEngine;

public class App : MonoBehaviour
{
	public ExportType _ExportType;
	public int _AppID;
	public string _ProductID;
	//////应用评论地址
	public string _RateUrlApplePay;
	public string _RateUrlGoogleFree;
	public string _RateUrlAmazonFree;
	public string _RateUrlHuaWeiFree;
	public string _RateUrlGooglePaid;
	public string _RateUrlAmazonPaid;
	public string _RateUrlHuaWeiPaid;

	/////应用商店地址
	public string _StoreUrlGoogle;
	public string _StoreUrlAmazon;
	public string _StoreUrlHuaWei;
		

	private static App mgr;
	public static App Mgr
	{
		get{
			// Unity's null test treats a destroyed App as absent, so a new prefab copy is made
			// once the old one is gone.
			if(mgr) return mgr;
			// Instantiation runs Awake at once, which already stores the new copy in mgr.
			GameObject obj=Instantiate(Resources.Load("App")) as GameObject;
			obj.name="App";
			mgr=obj.GetComponent<App>();
			return mgr;
		}
		
	}


	private MgrTool _MgrTool;
	public MgrTool MgrTool
	{
		get{
			return _MgrTool;
		}
	}
	private MgrData _MgrData;
	public MgrData MgrData
	{
		get{
			return _MgrData;
		}
	}

	private MgrResource _MgrResource;
	public MgrResource MgrResource
	{
		get{
			return _MgrResource;
		}
	}

	private MgrBundle _MgrBundle;
	public MgrBundle MgrBundle
	{
		get{
			return _MgrBundle;
		}
	}

	private MgrAudio _MgrAudio;
	public MgrAudio MgrAudio
	{
		get{
			return _MgrAudio;
		}
	}

	private MgrPrefab _MgrPrefab;
	public MgrPrefab MgrPrefab
	{
		get{
			return _MgrPrefab;
		}
	}

	private MgrScene _MgrScene;
	public MgrScene MgrScene
	{
		get{
			if(_MgrScene==null)
			{
				GameObject go=new GameObject("MgrScene");
				return go.AddComponent<MgrScene>();
			}
			return _MgrScene;
		}
		set{
			// A null value fails the is-test, so clearing the field logs an error and keeps the
			// old reference.
			if (value is MgrScene)
			{
				_MgrScene = (MgrScene)value;	
			}
			else
			{
				Debug.LogError("MgrScene Error!");
			}
		}
	}

	private MgrLoading _MgrLoading;
	public MgrLoading MgrLoading
	{
		get{
			return _MgrLoading;
		}
	}

	private MgrUnlock _MgrUnlock;
	public MgrUnlock MgrUnlock
	{
		get
		{
			return _MgrUnlock;
		}
	}
		

	void Awake()
	{
		Caching.CleanCache ();
		if(!mgr) mgr=this;
		DontDestroyOnLoad(gameObject);
		// Managers must exist before anything reads them; MgrData must be a child named "MgrData",
		// or FindChild gives null and the lookup throws.
		InitBefore();
		switch(Application.platform)
		{
        case RuntimePlatform.IPhonePlayer:
        case RuntimePlatform.Android:
            Application.targetFrameRate = 60;
			break;
		}

		HWCheckUpdate ();
	}

	void Start ()
	{

	}    

	void InitBefore()
	{
		_MgrData = transform.FindChild("MgrData").GetComponent<MgrData>();
		_MgrTool = CreateMgr<MgrTool>();
		_MgrResource = CreateMgr<MgrResource>();
		_MgrBundle = CreateMgr<MgrBundle>();
		_MgrAudio=  CreateMgr<MgrAudio>();
		_MgrPrefab=  CreateMgr<MgrPrefab>();
		_MgrLoading = CreateMgr<MgrLoading>();
		_MgrUnlock = CreateMgr<MgrUnlock>();

	}



	T CreateMgr<T>() where T : Component
	{
		// Reuses a T already on this object or an active child; otherwise adds a child named after
		// the type, such as "MgrAudio".
		T t=GetComponentInChildren<T>();
		if(t==null)
		{
			GameObject go=new GameObject(typeof(T).Name);
			t=go.AddComponent<T>();
		 	go.transform.parent=transform;
		}
		return t;
	}

	////debug华为
	public void HWDebug(string log)
	{
	}

	public void HWCheckUpdate()
	{
		if(_ExportType==ExportType.HuaWeiFree)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			jo.Call("HWCheckUpdate");		
		}


	}

	public void HWChangePrice(string price)
	{
		if(_ExportType==ExportType.HuaWeiFree)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
			jo.Call("HWChangePrice",price);	
		}
	}

	public void HWRequestId(string requestId)
	{
		PlayerPrefs.SetString("RequestId",requestId);
		Mgr.MgrData._HWMessage.RequestId=requestId;
	}

	public void HWretCode(string retcode)
	{
		PlayerPrefs.SetString("RetCode",retcode);
	}
}
