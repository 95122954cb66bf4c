/*
 * Lets a module expose the list of modules it contains.
 */
using System.Collections.Generic;

namespace Zenlanix.Reports.Modules.Interfaces
{
	public interface IContainerModule
	{
		List<Module> GetContainedModules();
	}
}
