/*
 * Runs the wardrobe sequence for the bedroom Prince by chaining prefabs, each created from inside
 * the previous step's YieldMethod callback. First comes an entry prefab, then "Kitchen", then a
 * prefab named after a newly picked cloth. The Prince is hidden with Forbid at the start and gets
 * the new cloth near the end, after which every BED_Cloth is reopened.
 */
using UnityEngine;

public class BED_Cloth : MonoBehaviour
{
  public GameObject m_Close;
  public Animator m_Open;
  public GameObject m_OutPos;
  
  public ActionButton m_ActionButton;
  
  private BED_Prince _Prince;
  
	void Start()
	{
    _Prince = FindObjectOfType<BED_Prince>();
	}
  
  public void Open()
  {
    m_Open.gameObject.SetActive(true);
  }
  
  public void Close()
  {
    if (m_Open.gameObject.activeSelf)
      m_Open.Play("Open");
  }
  
  void ActionBegin()
  {
    // Built from the cloth worn before the change, e.g. Cloth2 gives "EnterCloth2".
    string strEnterCloth = "Enter" + _Prince.m_Cloth;
    // Picked once, before any prefab exists, from RandomExcept with bounds 2 and 5 and the current
    // cloth, so every later step uses this same value.
    BED_Prince.Cloth clothType = (BED_Prince.Cloth)(App.Mgr.MgrTool.RandomExcept(2, 5, (int)_Prince.m_Cloth));
    string strCloth = clothType.ToString();
    App.Mgr.MgrPrefab.Create(gameObject, strEnterCloth, EnterCloth =>
    {
      _Prince.Forbid();
      m_Open.gameObject.SetActive(false);
      
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        App.Mgr.MgrPrefab.UnloadImmediate(EnterCloth);
        App.Mgr.MgrPrefab.Create(gameObject, "Kitchen", Kitchen =>
        {
          m_Close.SetActive(false);
          App.Mgr.MgrTool.YieldMethod(() =>
          {
            m_Close.SetActive(true);
            App.Mgr.MgrPrefab.UnloadImmediate(Kitchen);
            App.Mgr.MgrPrefab.Create(gameObject, strCloth, Cloth =>
            {
              _Prince.m_Cloth = clothType;
              App.Mgr.MgrTool.YieldMethod(() =>
              {
                BED_Cloth[] clothes = FindObjectsOfType<BED_Cloth>();
                foreach (var cloth in clothes)
                  cloth.Open();
              }, 3);

            }); 
          }, 1.5f);
        });
      }, 2);
    });
  }
}
