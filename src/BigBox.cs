/*
 * Toggles a box between Close and Open on click by swapping the m_Origin object for a created
 * "BigBox" object and back, with Change blocking clicks while a swap is in progress. If the box
 * becomes invisible while Open, it snaps straight back to Close.
 */
using UnityEngine;

public class BigBox : MonoBehaviour {
    public enum State
    {
        Close,
        Open,
        Change
    }
    
    public State m_State;   
    public GameObject m_Origin;

    private GameObject _Go;
    private void OnClick()
    {
        if (m_State == State.Close)
        {
            // Change is set before the create call, so further clicks match neither branch until
            // the delegate run by YieldMethod after 0.6 sets Open.
            m_State = State.Change;
            App.Mgr.MgrPrefab.Create(gameObject, "BigBox", delegate(GameObject go) {
                App.Mgr.MgrAudio.MultPlay("box_open", 1, 1);
                App.Mgr.MgrTool.YieldMethod(delegate { 
                                        
                    m_State = State.Open;
                }, 0.6f);
                _Go = go;
                m_Origin.SetActive(false);
            });
        }
        else if (m_State == State.Open)
        {
            m_State = State.Change;
            App.Mgr.MgrPrefab.Create(gameObject, "BigBoxClose", delegate(GameObject go) {
                // The open object kept in _Go is unloaded as soon as the close object exists; the
                // close object itself is removed after 0.4, when the box returns to Close.
                App.Mgr.MgrPrefab.Unload(_Go);                
                App.Mgr.MgrAudio.MultPlay("box_close", 1, 1);
                App.Mgr.MgrTool.YieldMethod(delegate { 
                    m_Origin.SetActive(true);
                    m_State = State.Close;
                    App.Mgr.MgrPrefab.UnloadImmediate(go);
                }, 0.4f);
            });
        }
    }

    private void OnBecameInvisible()
    {
        if (m_State == State.Open)
        {
            m_State = State.Close;
            m_Origin.SetActive(true);
            App.Mgr.MgrPrefab.Unload(_Go);
        }
    }
}
