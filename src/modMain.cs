/*
 * Names the two connection states and turns each into its log text. Any other value gives an empty
 * string.
 */
using System;

namespace NetConnectTest
{
static class modMain
{
    public enum EConnectionState
    {
        ConnectionDetected = 0,
        ConnectionNotDetected = 1,
    }

    public static string FormatConnectionStateAsString(EConnectionState eState)
    {
        switch (eState)
        {
            case EConnectionState.ConnectionDetected:
                return "Connection detected";
            case EConnectionState.ConnectionNotDetected:
                return "Connection not detected";
            default:
                return "";
        }
    }
}

}
