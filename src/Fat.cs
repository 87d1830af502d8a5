/*
 * Drives a cat's animator from the horizontal distance to the prince. Once the wine shows and the
 * prince is over 2 units away, the cat enters state 2; past 20 units the wine hides, the cat
 * returns to state 0 and the action button resets. ActionBegin briefly hides the button and later
 * shows the wine.
 */
using UnityEngine;

public class Fat : MonoBehaviour
{
    public GameObject    m_Cat;
    public GameObject    m_Wine;
    public GameObject    m_Button;
    public ActionButton  m_ActionButton;

    private Animator     _CatAnim;
    private Transform    _PrinceTra;
    private Transform    _Transform;

    private bool         _End = false;

    private void Start()
    {
        _Transform = transform;

        _CatAnim = m_Cat.GetComponent<Animator>();
        // Requires the scene manager to be an MS_KIT; otherwise the as-cast gives null and this
        // line throws.
        _PrinceTra = (App.Mgr.MgrScene as MS_KIT).m_Prince.transform;

        App.Mgr.MgrTool.RandomMethod(gameObject, () => 
        {
            // Keeps the random Idle from interrupting state 2.
            if (_CatAnim.GetInteger("AnimState") != 2)
            {
                _CatAnim.Play("Idle");
            }
        }, 3f, 15f);
    }

    private void Update()
    {
        if (Mathf.Abs(_Transform.position.x - _PrinceTra.position.x) > 2f && m_Wine.activeSelf &&
            _CatAnim.GetInteger("AnimState") != 2)
        {
            _CatAnim.SetInteger("AnimState", 2);
        }
        else if (Mathf.Abs(_Transform.position.x - _PrinceTra.position.x) > 20f &&
            _CatAnim.GetInteger("AnimState") == 2)
        {
            m_Wine.SetActive(false);
            _CatAnim.SetInteger("AnimState", 0);
            m_ActionButton.Reset();
        }
    }

    private void ActionBegin()
    {
        App.Mgr.MgrTool.YieldMethod(() => 
        {
            m_Button.SetActive(false);

            // The nested delay starts only after the hide runs, so the two delays add up (0.3 +
            // 1).
            App.Mgr.MgrTool.YieldMethod(() => 
            {
                m_Button.SetActive(true);
            }, 1f);
        }, 0.3f);

        App.Mgr.MgrTool.YieldMethod(() => 
        {
            m_Wine.SetActive(true);
        }, 0.5f);
    }
}
