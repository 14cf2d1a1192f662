// Stand-in for the Kinect plug-in's gesture list: the gestures that the game's scenes name. The
// sensor itself is a device; the example reports the gestures typed in.
public class KinectGestures
{
    public enum Gestures
    {
        SwipeLeft,
        SwipeRight,
        SwipeUp,
        PickLeft,
        PickRight,
        RotationRightClock,
        RotationLeftClock,
        RotationRightAntiClock,
        RotationLeftAntiClock
    }
}
