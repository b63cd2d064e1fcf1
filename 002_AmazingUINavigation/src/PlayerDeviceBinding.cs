/*
 * Serializable record of one player's input device, saved as JSON by DeviceBindingStorage.
 */
using System;

[Serializable]
public class PlayerDeviceBinding
{
    public int playerIndex;
    public string controlScheme;
    public string deviceName;
    public string deviceLayout;
}
