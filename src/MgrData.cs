/*
 * Keeps shared game state: Huawei account data, the level being loaded, a saved position and level
 * unlocks stored in PlayerPrefs. Start relocks levels for Google and Amazon exports.
 */
using UnityEngine;
  
public class HWMessage
{
	public string SignIn=string.Empty;
	public string UserName=string.Empty;
	public string RequestId=string.Empty;
	public readonly string ProductName="我的小王子完整版";

}

public class MgrData : MonoBehaviour
{
	public class LevelUnlock
	{
		public bool this [int id]
		{
			get { 
				// Ids below 2 are always open; others are open when key "LevelUnlock"+id exists,
				// whatever it holds, e.g. id 3 needs "LevelUnlock3".
				if(id<2) return true;
				return  PlayerPrefs.HasKey ("LevelUnlock"+id); 
			}
			set{
				if (value)
					PlayerPrefs.SetString("LevelUnlock"+id, "true");
				else 
					PlayerPrefs.DeleteKey ("LevelUnlock"+id);
			}
				
		}

	}
		

	public HWMessage _HWMessage;
	public string m_LoadingLevelName;	
	public Vector3 m_PrincePos;
	public LevelUnlock _LevelUnlock;

	public MgrData()
	{

		_LevelUnlock = new LevelUnlock ();
		_HWMessage = new HWMessage ();
	}


	public void HWSignIn(string signin)
	{
		_HWMessage.SignIn=signin;
	}

	public void HWUserName(string userName)
	{
		PlayerPrefs.SetString("HWUserName",userName);
		_HWMessage.UserName=userName;
	}

	void Start ()
	{
		switch(App.Mgr._ExportType)
		{
		case ExportType.GoogleFree:
		case ExportType.AmazonFree:
		// Deleting keys 0 to 5 relocks levels 2 to 5 at each start, while 0 and 1 stay open
		// through the indexer rule.
		for(int i=0;i<6;++i)
		{
			_LevelUnlock[i]=false;
		}
			break;
		case ExportType.GooglePaid:
		case ExportType.AmazonPaid:
			for(int i=0;i<6;++i)
			{
				_LevelUnlock[i]=false;
			}
			break;
		}
	}
}
