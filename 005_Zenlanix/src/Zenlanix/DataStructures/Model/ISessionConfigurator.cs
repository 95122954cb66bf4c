/*
 * Holds the current session configuration, which can be set directly or derived from a
 * PerformanceSession. It also carries a flag for creating a new session and a settable OnEdit
 * callback that receives a session and its configuration.
 */
using Zenlanix.DataStructures.Model;
using System;
using UnityEngine;

namespace Zenlanix.DataStructures.Model
{
    public interface ISessionConfigurator
    {
        bool ShouldCreateNewSession { get; set; }
        SessionConfigurator.SessionConfiguration Current { get; set; }

        void SetConfiguration(SessionConfigurator.SessionConfiguration configuration);
        void SetConfiguration(PerformanceSession session);

        Action<PerformanceSession, SessionConfigurator.SessionConfiguration> OnEdit { get; set; }
    }
}
