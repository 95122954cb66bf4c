// The in-hit-zone status, which the manager maps to this handler. Like the other
// statuses it fills the base arguments, and it hands on the place of every ball the device sees.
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
