using System;
using System.Collections.Generic;

/// <summary>
/// JsonUtility cannot write a bare list, so DeviceBindingStorage wraps the bindings in this.
/// </summary>
[Serializable]
public class PlayerDeviceBindingListWrapper
{
    public List<PlayerDeviceBinding> list;
}
