/*
 * Child of a BED_Cloth. PrinceMove turns the Prince left and tweens it linearly to the cloth's
 * m_OutPos. PrinceActionEnd shows the open cloth again, resets the button, unloads this object and
 * ends the Prince action after 0.3.
 */
using UnityEngine;

public class EndCloth : MonoBehaviour
{
  private Prince _Prince;
  private BED_Cloth _Cloth;
  
	void Start()
	{
    _Prince = (App.Mgr.MgrScene as MS_BED).m_Prince.GetComponent<BED_Prince>();
    _Cloth = transform.parent.GetComponent<BED_Cloth>();
	}
  
  public void PrinceActionEnd()
  {
    App.Mgr.MgrTool.YieldMethod(() =>
    {
      _Prince.ActionEnd();
    }, 0.3f);
    _Cloth.m_Open.gameObject.SetActive(true);
    App.Mgr.MgrPrefab.Unload(gameObject, 0.3f);
    _Cloth.m_ActionButton.Reset();
  }
  
  public void PrinceMove()
  {
    _Prince.m_Direction = Vector3.left;
    iTween.MoveTo(_Prince.gameObject,iTween.Hash("position", _Cloth.m_OutPos.transform.position, 
    "speed", 4, "easetype", iTween.EaseType.linear));
  }
}
