/*
 * Shows an addition question with three answer buttons as a gate before an action. InitData picks
 * the numbers and puts the correct sum on a random button. Pressing a wrong button shakes the view
 * and destroys it. Releasing the correct one moves it to the question slot, runs the handler given
 * to Init after 0.5 s and destroys the view at 0.6 s. Init must be called before the correct
 * answer is released, or the view closes without running anything.
 */
using System;
using UnityEngine;

public class NumLockView : MonoBehaviour
{
    #region properties

    public GameObject _Close;
    public UILabel _AddNum1;
    public UILabel _AddNum2;
    public Transform _QuePos;

    public GameObject _HiEn;
    public GameObject _HiCn;
 
    public GameObject[] _Anses;
    public UILabel[] _AnsNums;

    private Action m_PassedHandle = null;

    private int m_TrueAnsID = 0;
    private Animator m_Anim;

    #endregion

    #region private method

    void Start()
    {
        InitData();

        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            _HiCn.SetActive(true);
            _HiEn.SetActive(false);
        }
        else
        {
            _HiCn.SetActive(false);
            _HiEn.SetActive(true);
        }

        m_Anim = GetComponent<Animator>();

        UIEventListener.Get(_Close).onPress += (go, isDown) =>
        {
            if (isDown)
            {
                Destroy(gameObject);
            }
        };

        foreach (var ans in _Anses)
        {
            UIEventListener.Get(ans).onPress += OnAnsPress;
        }
    }

    private void InitData()
    {
        // Range with ints excludes the upper bound, so the addends are 10..20 and 1..10 and the
        // sum is 11..30. The two wrong answers differ from the sum by distinct nonzero offsets in
        // -5..5; for example, 14 + 7 could show 21, 18 and 24.
        var addNum1 = UnityEngine.Random.Range(10, 21);
        var addNum2 = UnityEngine.Random.Range(1, 11);
        var trueNum = addNum2 + addNum1;
        var error1 = RandomExcept(-5, 6, 0);
        var error1Num = trueNum + error1;
        var error2Num = trueNum + RandomExcept(-5, 6, 0, error1);

        m_TrueAnsID = UnityEngine.Random.Range(0, 3);
        int ansId1 = RandomExcept(0, 3, m_TrueAnsID);
        // This assumes three answer labels: the indices 0, 1 and 2 sum to 3, so subtracting the
        // other two gives the third. For example, a true index of 2 and an ansId1 of 0 give 1.
        int ansId3 = _AnsNums.Length - m_TrueAnsID - ansId1;

        _AddNum1.text = addNum1.ToString();
        _AddNum2.text = addNum2.ToString();
        _AnsNums[m_TrueAnsID].text = trueNum.ToString();
        _AnsNums[ansId1].text = error1Num.ToString();
        _AnsNums[ansId3].text = error2Num.ToString();
    }

    private void OnAnsPress(GameObject go, bool isDown)
    {
        if (isDown)
        {
            TweenPress(go);
            // A wrong answer is judged on press, but the correct one is only acted on at release.
            if (go != _Anses[m_TrueAnsID])
            {
                m_Anim.Play("Shake");
                Destroy(gameObject, 0.6f);
            }
        }
        else
        {
            if (go == _Anses[m_TrueAnsID])
            {
                TweenPosition.Begin(go, 0.3f, _QuePos.localPosition);

                if (m_PassedHandle != null)
                {
                    // The handler is scheduled at 0.5 s, before the 0.6 s destroy, because
                    // coroutines started on this component stop when its object is destroyed.
                    YieldMethod(() =>
                    {
                        m_PassedHandle();
                    }, 0.5f);
                }

                Destroy(gameObject, 0.6f);
            }
        }
    }

    public void YieldMethod(Action method, float yieldTime)
    {
        StartCoroutine(IE_YieldMethod(method, yieldTime));
    }

    private System.Collections.IEnumerator IE_YieldMethod(Action method, float yieldTime)
    {
        yield return new WaitForSeconds(yieldTime);
        if (method != null)
        {
            method();
        }
    }

    /// <summary>
    /// The parameter hides the component's own gameObject, so only the passed object is scaled up
    /// and then back after 0.1 s.
    /// </summary>
    public void TweenPress(GameObject gameObject, float duration = 0.2f, float to = 1.2f)
    {
        Vector3 startScale = gameObject.transform.localScale;
        TweenScale.Begin(gameObject, duration, startScale*to);
        YieldMethod(() =>
        {
            TweenScale.Begin(gameObject, duration, startScale);
        }, 0.1f);
    }

    /// <summary>
    /// Draws again until the value differs from the excluded one, so the range must hold at least
    /// one other value.
    /// </summary>
    private int RandomExcept(int min, int max, int except)
    {
        var result = UnityEngine.Random.Range(min, max);
        if (result == except)
        {
            return RandomExcept(min, max, except);
        }

        return result;
    }

    private int RandomExcept(int min, int max, int except1, int except2)
    {
        var result = UnityEngine.Random.Range(min, max);
        if (result == except1 || result == except2)
        {
            return RandomExcept(min, max, except1, except2);
        }

        return result;
    }

    #endregion

    #region external method

    public void Init(Action _passedHandle)
    {
        m_PassedHandle = _passedHandle;
    }

    #endregion
}
