/*
 * Bedroom Prince that adds cloth and room state to the base Prince. Assigning m_Cloth drives the
 * Animator's "Cloth" parameter. For Cloth0 it resets every Wash's button, and for Cloth1 it undoes
 * Forbid and returns control. ChangeCloth wraps a cloth change in a timed "ChangeEffect" prefab,
 * and ActionBegin adds per-action facing and animations on top of the base behaviour.
 */
using System;
using UnityEngine;

public class BED_Prince : Prince
{
  public enum Cloth
  {
    Cloth0, Cloth1, Cloth2, Cloth3, Cloth4
  }
  public enum Room
  {
    Room0, Room1, Room2
  }
  
  private Cloth _Cloth;
  private Room _Room;
  private Wash[] _Washes;
  
  public Room m_Room
  {
    set
    {
      _Room = value;
      switch(value)
      {
        case Room.Room0:
        
          break;
        case Room.Room1:
        
          
          break;
      }
    }
    get { return _Room; }
  }
  
  public Cloth m_Cloth
  {
    set
    {
      // Reassigning the current cloth does nothing, so buttons and animator are left untouched.
      if (value == _Cloth) return;
      switch(value)
      {
        case Cloth.Cloth0:
          foreach (var wash in _Washes)
            wash.Rest();
          break;
        case Cloth.Cloth1:
          _Sprite.enabled = true;
          collider2D.enabled = true;
          m_State = State.Control;
          break;
      }
      // Normalizes the index for the parameter, e.g. Cloth3 gives 3 / 5.0 = 0.6.
      _Animator.SetFloat("Cloth", (int)value / 5.0f);
      _Cloth = value;
    }
    get { return _Cloth; }
  }
  
  protected override void Start()
  {
    base.Start();
    _Washes = FindObjectsOfType<Wash>();
  }
  
  protected override void ActionBegin(ActionType action, GameObject target)
  {
    base.ActionBegin(action, target);
    switch (action)
    {
      case ActionType.Sleep:
      
        m_Direction = Vector3.right;
        // Draws the Prince at order 25 while in bed; WakeUp raises it to 60 after 1.5.
        _Sprite.sortingOrder = 25;
        _Animator.Play("GoToBed");
        App.Mgr.MgrTool.YieldMethod(() =>
        {
          App.Mgr.MgrAudio.Play("snoring_loop", true, 1, 1);
        }, 1.8f);
        break;
      
      case ActionType.Window:

        m_Direction = Vector3.right;
        Window window = target.GetComponent<Window>();
        if (window.m_State == Window.State.Open)
          _Animator.Play("CloseWindow");
        else
          _Animator.Play("OpenWindow");
        break;

      case ActionType.Wash:
      
        m_Direction = Vector3.left;
        _Animator.SetBool("Walk" ,false);
        break;
      
      case ActionType.Cloth:
      
        break;
    }
  }
  
  public void Forbid()
  {
    _Sprite.enabled = false;
    collider2D.enabled = false;
  }
  
  public void WakeUp()
  {
    _Animator.Play("WakeUp");
    App.Mgr.MgrAudio.Stop("snoring_loop");
    
    App.Mgr.MgrTool.YieldMethod(() =>
    {
      _Sprite.sortingOrder = 60;
    }, 1.5f);
  }
  
  /// <summary>
  /// Timeline after the effect appears: the cloth is applied at 0.4, control returns at 1.2 only
  /// when no handle is given, and at 1.4 the handle runs and the effect is unloaded. With a handle,
  /// restoring the state is left to it.
  /// </summary>
  public void ChangeCloth(Cloth cloth, Action handle = null)
  {
    m_State = State.Action;
    App.Mgr.MgrPrefab.Create(gameObject, "ChangeEffect", go =>
    {
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        if (handle != null)
          handle();
        App.Mgr.MgrPrefab.UnloadImmediate(go);
      }, 1.4f);
      
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        m_Cloth = cloth;
      }, 0.4f);
      
      App.Mgr.MgrTool.YieldMethod(() =>
      {
        if (handle == null)
          m_State = State.Control;
      }, 1.2f);
    });
  }
}
