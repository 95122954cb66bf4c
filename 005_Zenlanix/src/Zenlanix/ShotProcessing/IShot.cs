// One shot as the shot processing stages hand it on (PerformanceShot is the stored form).
using System;
using System.Collections.Generic;
using Zenlanix.Extensions;
using SelmeDex.Models;
using AltimeterData = PRIBEVIO.AltimeterData;

namespace Zenlanix.ShotProcessing
{
    public interface IShot
    {
        Guid Guid { get; set; }
        UInt32 ShotDeviceNumber { get; set; }
        BallData BallData { get; set; }
        ClubData ClubData { get; set; }
        AltimeterData AltimeterData { get; set; }
        List<SerializableVector3> ProjectilePositions { get; set; }
        List<SerializableVector3> ProjectileVelocities { get; set; }
        SerializableVector3 ImpactOffset { get; set; }
        float SpinAxisDegrees { get; set; }
        float FaceToPath { get; set; }
        bool SpinProcessed { get; set; }
        bool ClubProcessed { get; set; }
        SerializableVector3 EndpointAfterRolling { get; set; }
        bool TargetHit { get; set; }
    }
}
