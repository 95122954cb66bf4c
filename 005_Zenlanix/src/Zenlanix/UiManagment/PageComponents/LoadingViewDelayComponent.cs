// The loading-delay component that the second display's cover page exposes (CoverPageDisplay2PageComponent); nothing calls into it yet.
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class LoadingViewDelayComponent : MonoBehaviour
    {
    }
}
