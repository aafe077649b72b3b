// Stand-in for the Android native functions plug-in: internet is whether this machine has a network up, and the
// host may set it; a toast is printed.
using System.Net.NetworkInformation;
using UnityEngine;

public static class AndroidNativeFunctions
{
    public static bool internet = NetworkInterface.GetIsNetworkAvailable();

    public static bool isConnectInternet() => internet;

    public static void ShowToast(string text) => MonoBehaviour.print("Toast: " + text);
}
