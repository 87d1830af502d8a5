/*
 * Handles a click by spawning an animation prefab on this object, hiding the original and showing
 * it again after m_AnimTime. _CanClick blocks further clicks from the first click until the
 * delayed callback has run.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/ClickAnim")]
public class ClickAnim : MonoBehaviour
{
	private bool _CanClick = true;
	public GameObject m_Origin;
    public string m_AnimName;
    public float m_AnimTime;

	void OnClick()
	{
		if (_CanClick && m_Origin.activeSelf)
		{ 
			_CanClick = false;
            // The object's own name picks the sound effect; names that aren't listed play nothing.
            switch (name) { 
                case "SmallBox":
                   App.Mgr.MgrAudio.MultPlay("small_box_open", 1, 1);
                    break;
                case "HuaPing":
                   App.Mgr.MgrAudio.MultPlay("vase_tap", 1, 1);
                    break;
                case "DunPai1":
                   App.Mgr.MgrAudio.MultPlay("shield_touch_1", 1, 1);
                    break;
                case "DuanBing1":
                   App.Mgr.MgrAudio.MultPlay("axe_1", 1, 1);
                    break;
                case "DuanBing2":
                   App.Mgr.MgrAudio.MultPlay("sword", 1, 1);
                    break;
                case "DuanBing3":
                   App.Mgr.MgrAudio.MultPlay("sword", 1, 1);
                    break;
            }
            // Hiding the original and starting the delay both happen in the creation callback, so
            // m_AnimTime counts from when the prefab exists.
            App.Mgr.MgrPrefab.Create(gameObject, m_AnimName,(go) =>{
                m_Origin.SetActive(false);
                App.Mgr.MgrTool.YieldMethod(() =>
                {
                    m_Origin.SetActive(true);
                   // The spawned copy is removed before clicks are allowed again.
                   App.Mgr.MgrPrefab.UnloadImmediate(go,0);
                    _CanClick = true;
                }, m_AnimTime);
            });
		}
	}

}
