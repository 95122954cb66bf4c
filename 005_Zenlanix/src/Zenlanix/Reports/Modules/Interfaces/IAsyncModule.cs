/*
 * Gives a report module an awaitable entry point and a plain synchronous one, each taking a
 * DataSource.
 */
using System.Threading.Tasks;
using Zenlanix.Reports.Modules.DataSources;

namespace Zenlanix.Reports.Modules.Interfaces
{
	public interface IAsyncModule
	{
		Task ExecuteAsyncFunction(DataSource dataSource);
		void ExecuteModuleFunction(DataSource dataSource);
	}
}
