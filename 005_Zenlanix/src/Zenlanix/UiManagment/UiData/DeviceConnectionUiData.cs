/*
 * IUiData payload holding credentials, an active flag (false by default) and a two-string login
 * callback (null by default).
 */
using System;

namespace Zenlanix.UiManagment.UiData
{
    public class DeviceConnectionUiData : IUiData
    {
        public bool IsActive { get; set; } = false;
        public Action<string, string> LoginCallback { get; set; } = null;
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
