using UnityEngine;

/// <summary>
/// Testable component, used for adding testable behaviour
/// </summary>
public abstract class TestableComponent : MonoBehaviour
{
    /// <summary>
    /// Prefixes for the query and response lines.
    /// </summary>
    private const string QUERY = "[TestableComponent Query] ";
    private const string RESPONSE = "[TestableComponent Response] ";

    #region Private fields

    [SerializeField] private ScriptableObject testStep;

    #endregion

    #region Private methods

    /// <summary>
    /// Every instance destroys itself on Awake, so subclasses that call the base Awake never stay
    /// alive in a scene.
    /// </summary>
    protected virtual void Awake()
    {
        Destroy(this);
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }


    private void HandleLogMessageReceived(string condition, string stacktrace, LogType type)
    {
    }

    #endregion

    #region Abstract methods

    /// <summary>
    /// Check whether this instance of <see cref="TestableComponent"/> is the correct component to test.
    /// </summary>
    protected abstract bool IsCorrectTestableComponent();

    /// <summary>
    /// Execute the action to be tested.
    /// </summary>
    protected abstract void ExecuteTestableAction();

    #endregion
}
