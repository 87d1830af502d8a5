// Stand-in for the FingerGestures plug-in: the fingers on the screen and the finger-down and pinch
// events. The host puts fingers down, lifts them and pinches.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
    public class Finger
    {
        public int Index;
        public Vector2 Position;
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

    public static readonly List<Finger> Touches = new List<Finger>();
    public static event FingerDownEventHandler OnFingerDown;
    public static event PinchMoveEventHandler OnPinchMove;

    internal static void Reset() { Touches.Clear(); OnFingerDown = null; OnPinchMove = null; }

    /// <summary>Host only: a finger touches the screen at this pixel position.</summary>
    public static Finger FingerDown(Vector2 position)
    {
        Finger f = new Finger { Index = Touches.Count, Position = position };
        Touches.Add(f);
        if (OnFingerDown != null) OnFingerDown(f.Index, position);
        return f;
    }
    /// <summary>Host only: every finger leaves the screen.</summary>
    public static void FingersUp() { Touches.Clear(); }
    /// <summary>Host only: two fingers pinch; a positive delta spreads them.</summary>
    public static void Pinch(Vector2 pos1, Vector2 pos2, float delta)
    {
        if (OnPinchMove != null) OnPinchMove(pos1, pos2, delta);
    }
}
