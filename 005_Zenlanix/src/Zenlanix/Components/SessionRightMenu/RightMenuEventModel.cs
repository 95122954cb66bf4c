/*
 * Holds one menu button's state: its type, active flag, label and optional string, int and float
 * values, plus a subject exposed for change notifications.
 */
using UniRx;

namespace Zenlanix.Components.SessionRightMenu;

public class RightMenuEventModel
{
	public MenuButtonType ButtonType;

	public bool IsActive;

	public string Label = "";

	public string StringValue;

	public int IntValue;

	public float FloatValue;

	public bool stateCache;

	private Subject<RightMenuEventModel> _onModelChangeSubject = new Subject<RightMenuEventModel>();

	public Subject<RightMenuEventModel> OnModelChangeObservable => _onModelChangeSubject;
}
