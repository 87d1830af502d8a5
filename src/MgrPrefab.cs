/*
 * Creates and removes game objects. Create loads an asset through MgrBundle, using the name as
 * both arguments, instantiates it, optionally parents it and hands it to the callback. The unload
 * methods destroy an object, then unload unused assets and force garbage collection, at once or
 * after a delay.
 */
using UnityEngine;

public class MgrPrefab : MonoBehaviour
{
	
    public void Create(GameObject parent, string name, System.Action<GameObject> handle)
    {
        StartCoroutine(App.Mgr.MgrBundle.IE_LoadAsset(name, name, (ob) =>
        {
            GameObject obj = Instantiate(ob) as GameObject;
            if (parent != null)
            {
                // The copy's world position becomes its local offset, e.g. a prefab at (2,0,0)
                // ends 2 units along the parent's x axis.
                Vector3 pos = obj.transform.position;
                obj.transform.parent = parent.transform;
                obj.transform.localPosition = pos;
            }
			
            if (handle != null)
            {
                handle(obj);
            }
        }
        ));
    }

    public void UnloadImmediate(GameObject go, float delay = 0)
    {
        // Only a delay of exactly 0 runs now; any other value goes through MgrTool.YieldMethod.
        if (delay == 0)
        {
			DestroyImmediate(go);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
        }
        else
        {
			App.Mgr.MgrTool.YieldMethod(()=>{
				DestroyImmediate(go);
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			},delay);
        }
    }
	
    public void Unload(GameObject go, float delay = 0)
    {
        if (delay == 0)
        {
			// Destroy takes effect after the current update, whereas DestroyImmediate above
			// removes the object at once.
			Destroy(go);		
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
        }
        else
        {
			App.Mgr.MgrTool.YieldMethod(()=>{
				Destroy(go);			
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
			},delay);
        }
    }


	public GameObject CreateNumLockView(System.Action successfulHandle)
	{
		Object ob =Resources.Load("Lock/NumLockView",typeof(GameObject));
		// With no UIRoot in the scene, root is null and the next line throws.
		UIRoot root=GameObject.FindObjectOfType<UIRoot>();
		GameObject _root= root.gameObject;
		GameObject viewGo=NGUITools.AddChild(_root,ob as GameObject);
		viewGo.GetComponent<NumLockView>().Init(successfulHandle);
		return viewGo;

	}

	public GameObject CreateUnlockView(System.Action successfulHandle)
	{
		Object ob =Resources.Load ("Lock/UnlockView",typeof(GameObject));
		UIRoot root=GameObject.FindObjectOfType<UIRoot>();
		GameObject _root= root.gameObject;
		GameObject viewGo=NGUITools.AddChild(_root,ob as GameObject);
		viewGo.GetComponent<UnlockView>().Init(successfulHandle);
		return viewGo;

	}
}
