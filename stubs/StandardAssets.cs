// Stand-in for Unity's Standard Assets vehicles: the AI driver that the game switches off, and the Ball namespace
// that a script names. It drives nothing here.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Empty here, unlike Standard Assets, whose CarAIControl drives the car.
    /// </summary>
    public class CarAIControl : MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.Vehicles.Ball
{
    internal class Ball
    {
    }
}
