/*
 * Keeps the gestures a scene has asked for and a queue of those the sensor has completed, and
 * hands each completion out once. addGesture registers a kind, and GestureCompleted records a
 * gesture only if its kind is registered. Each Is method consumes one record, and ClearGestures
 * empties both lists. Awake makes the most recently added listener the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Escena2GestureListener : MonoBehaviour
{
    public static Escena2GestureListener Instance;

    private List<KinectGestures.Gestures> gestos = new List<KinectGestures.Gestures>();
    /// <summary>
    /// This list may hold one kind several times: two completions before any read give true on two
    /// reads.
    /// </summary>
    private List<KinectGestures.Gestures> completados = new List<KinectGestures.Gestures>();

    private void Awake()
    {
        Instance = this;
    }

    // Forgets the registered gestures and drops the completed ones not yet read.
    public void ClearGestures()
    {
        gestos.Clear();
        completados.Clear();
    }

    public void addGesture(KinectGestures.Gestures gesture)
    {
        if (!gestos.Contains(gesture))
        {
            gestos.Add(gesture);
        }
    }

    // Called by the sensor; only a registered gesture is kept.
    public void GestureCompleted(KinectGestures.Gestures gesture)
    {
        if (gestos.Contains(gesture))
        {
            completados.Add(gesture);
        }
    }

    public bool IsSwipeLeft() { return Leer(KinectGestures.Gestures.SwipeLeft); }
    public bool IsSwipeRight() { return Leer(KinectGestures.Gestures.SwipeRight); }
    public bool IsSwipeUp() { return Leer(KinectGestures.Gestures.SwipeUp); }
    public bool IsPickLeft() { return Leer(KinectGestures.Gestures.PickLeft); }
    public bool IsPickRight() { return Leer(KinectGestures.Gestures.PickRight); }
    public bool IsRotationRightClock() { return Leer(KinectGestures.Gestures.RotationRightClock); }
    public bool IsRotationLeftClock() { return Leer(KinectGestures.Gestures.RotationLeftClock); }
    public bool IsRotationRightAntiClock() { return Leer(KinectGestures.Gestures.RotationRightAntiClock); }
    public bool IsRotationLeftAntiClock() { return Leer(KinectGestures.Gestures.RotationLeftAntiClock); }

    // True once for each completed gesture of that kind.
    private bool Leer(KinectGestures.Gestures gesture)
    {
        // List.Remove drops one occurrence and reports whether there was one.
        return completados.Remove(gesture);
    }
}
