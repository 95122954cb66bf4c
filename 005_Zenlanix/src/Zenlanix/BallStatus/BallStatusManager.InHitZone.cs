// Gap filled from its caller (BallStatusManager.HandleStatusDataReceived): the in-hit-zone status, the one the manager
// maps to a handler that the first commit does not hold. Like the other statuses it fills the base arguments, and it
// hands on the place of every ball the device sees.
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.SDK;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.BallStatus
{
    partial class BallStatusManager
    {
        private void ProcessStatusInHitZone(object device, StatusData statusData, HitZoneDataProcessor.ZoneType zoneType)
        {
            var eventArgs = new OnBallsInHitZoneArgs();
            AddBaseParamsToEventArgs(device, eventArgs);
            eventArgs.ballPositions = new List<Vector2>();
            if (statusData.Balls != null)
            {
                foreach (var ball in statusData.Balls)
                {
                    eventArgs.ballPositions.Add(CoreServiceLocator.Instance.HitZoneDataProcessor.ConvertPixelPoint(ball));
                }
            }

            OnBallsInHitZone?.Invoke(this, eventArgs);
        }
    }
}
