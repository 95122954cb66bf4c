/*
 * Holds the current shot-group configuration and converts both ways between a ShotGroup and its
 * Configuration. The current configuration can be set from an active group or directly.
 * ShouldCreateNewGroup is a read-write flag, and OnEdit is a settable callback receiving a group
 * and configuration.
 */
using System;
using Zenlanix.Components.TargetPractice;
using Zenlanix.Settings;
using UnityEngine;

namespace Zenlanix.DataStructures.Shot
{
    public interface IShotGroupConfiguration
    {
        bool ShouldCreateNewGroup { get; set; }
        ShotGroupConfiguration.Configuration Current { get; set; }

        void SetConfiguration(ShotGroup activeShotGroup);
        void SetConfiguration(ShotGroupConfiguration.Configuration configuration);

        ShotGroupConfiguration.Configuration ConfigFromShot(ShotGroup shotGroup);
        ShotGroup ShotFromConfig(ShotGroupConfiguration.Configuration config);

        Action<ShotGroup, ShotGroupConfiguration.Configuration> OnEdit { get; set; }
    }
}
