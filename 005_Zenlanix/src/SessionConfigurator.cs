/*
 * Holds the name and notes for a session that is being created or edited, starting from a fixed
 * default. SetConfiguration either takes a whole configuration or copies a session's name into a
 * fresh one; a null session leaves Current as it was.
 */
using System;
using SelmeDex;
using Debug = UnityEngine.Debug;

public interface ISessionConfigurator
{
  public bool ShouldCreateNewSession { get; set; }
  public void SetConfiguration(SessionConfigurator.SessionConfiguration configuration);
  public void SetConfiguration(PerformanceSession session);
  public Action<PerformanceSession, SessionConfigurator.SessionConfiguration> OnEdit { get; set; }
  public SessionConfigurator.SessionConfiguration Current { get; set; }
}

public class SessionConfigurator : ISessionConfigurator
{
  public bool ShouldCreateNewSession { get; set; } = false;

  public void SetConfiguration(SessionConfiguration configuration) => Current = configuration;

  public void SetConfiguration(PerformanceSession session)
  {
    if (session == null)
      return;
    // Starts from an empty struct, so Notes stays null and only Name is carried over; a session
    // named "A" gives { Name = "A", Notes = null }.
    SessionConfiguration cached = default;
    cached.Name = session.Name;
    Current = cached;
  }

  public Action<PerformanceSession, SessionConfiguration> OnEdit { get; set; }

  public SessionConfiguration Current { get; set; } = Default;

  static SessionConfiguration Default = new SessionConfiguration { Name = "DefaultSession", Notes = "No Notes" };

  public struct SessionConfiguration
  {
    public string Name;
    public string Notes;
  }
}
