/*
 * Runs the title screen: starts the title music, then staggers the title at 0.5 s, the play button
 * at 1.0 s and the prince's idle at 3 s, which replays every 5 to 10 s. The press handler is
 * attached at 1.7 s; the first press loads Select and removes the handler so it cannot fire twice.
 */
using UnityEngine;

public class MS_Title : MgrScene
{
	public GameObject m_Title;
	public GameObject m_Prince;
	public GameObject m_Play;

	private Animator _PrinceAnim;

	private Animator _TitleAnim;

	private Animator _PlayAnim;

	void Start()
	{
		App.Mgr.MgrAudio.Play("index_loop",true,1.0f,1.0f);
		_PrinceAnim=m_Prince.GetComponent<Animator>();
		_TitleAnim=m_Title.GetComponent<Animator>();
		_PlayAnim=m_Play.GetComponent<Animator>();
		m_Play.SetActive(false);
		// Scales x by aspect, e.g. 16:9 gives about -622.
		m_Prince.transform.localPosition=new Vector3(-350*Camera.main.aspect,-330);
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			_PrinceAnim.CrossFade("Idle",0.1f);
			App.Mgr.MgrTool.RandomMethod(m_Prince,delegate
			{
				_PrinceAnim.Play("Idle");
			},5,10);
		},3.0f);
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			_TitleAnim.Play("Appear");
		},0.5f);
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			m_Play.SetActive(true);
			_PlayAnim.Play("Appear");
		},1.0f);
		App.Mgr.MgrTool.YieldMethod(delegate
		{
			UIEventListener.Get(m_Play).onPress+=delegate(GameObject go, bool isDown)
			{
				if(isDown)
				{
					_PlayAnim.enabled=false;
					App.Mgr.MgrAudio.Play("index_play",false,1.0f,1.0f);
					App.Mgr.MgrTool.TweenShake(m_Play,0);
					App.Mgr.MgrLoading.LoadLevel("Select",1.5f);
					UIEventListener.Get(m_Play).onPress=null;
				}
			};
		},1.7f);
	}



}
