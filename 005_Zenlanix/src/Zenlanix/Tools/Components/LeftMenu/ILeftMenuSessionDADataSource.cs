/*
 * Streams whether only historical sessions are shown.
 */
using System;

namespace Zenlanix.Tools.Components.LeftMenu
{
	public interface ILeftMenuSessionDADataSource
	{
		IObservable<bool> OnIsHistoricalSessionsOnlyObservable { get; }
	}
}
