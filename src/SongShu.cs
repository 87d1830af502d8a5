/*
 * Plays the sprite's Appear animation some seconds after it becomes visible, with a timed looping
 * sound, then moves it upward and later puts it back. _State stops it from triggering again: Wait
 * allows one appearance, and only the Reset callback returns it to Wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

public class SongShu : MonoBehaviour
{
    public enum State
    {
        Wait,
        Appear,
    }

    private SpriteRenderer _Sprite;
    private Animator _Animator;
    /// <summary>
    /// Starts as Wait, the enum default, so the first time it becomes visible it can appear.
    /// </summary>
    private State _State;
    private Vector3 _StartPos;

    void Start()
    {
        // Stored once so Reset can return the sprite here after the upward move.
        _StartPos = transform.localPosition;
        _Sprite = GetComponent<SpriteRenderer>();
        _Animator = GetComponent<Animator>();
    }

    private void OnBecameVisible()
    {
        // Random.Range with ints excludes the maximum, so the wait is 3 to 7 seconds, and
        // visibility is checked again at that point.
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            if (_State == State.Wait && _Sprite.isVisible)
            {
                _State = State.Appear;
                _Animator.Play("Appear");
                App.Mgr.MgrTool.YieldMethod(() =>
                {
                    App.Mgr.MgrAudio.Play("squirrel_move", true, 1f, 1f);
                }, 0.5f);
                App.Mgr.MgrTool.YieldMethod(() =>
                {
                    App.Mgr.MgrAudio.Stop("squirrel_move");
                }, 2.5f);
                App.Mgr.MgrTool.YieldMethod(() =>
                {
                    _Sprite.sortingOrder = 30;

                    Hashtable args = new Hashtable();
                    // Targets 10 units above the start in local space, and iTween calls Reset on
                    // this object when the move completes.
                    args.Add("position", new Vector3(_StartPos.x, _StartPos.y + 10));
                    args.Add("speed", 5);
                    args.Add("easetype", iTween.EaseType.linear);
                    args.Add("oncomplete", "Reset");
                    args.Add("islocal", true);
                    iTween.MoveTo(gameObject, args);
                }, 0.8f);
            }
        }, UnityEngine.Random.Range(3, 8));

    }

    void Reset()
    {
        // The int range gives a pause of 40 to 59 seconds before another appearance is possible.
        App.Mgr.MgrTool.YieldMethod(() =>
        {
            _Sprite.sortingOrder = 9;
            transform.localPosition = _StartPos;
            _Animator.Play("Stop");
            _State = State.Wait;
        }, UnityEngine.Random.Range(40, 60));
    }
}
