/*
 * A data source is handed the line-position controller, whose UpdateTarget takes a float target
 * value.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public interface ILinePositionControllerDataSource
    {
        void SetLinePositionController(ISessionRightMenuLinePositionController controller);
    }

    public interface ISessionRightMenuLinePositionController
    {
        void UpdateTarget(float value);
    }
}
