// Stand-in for the phone's vibrator plug-in: prints how long it would vibrate.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds) => MonoBehaviour.print("Vibration: " + milliseconds + " ms");
}
