/*
 * Builds a data system facade on a new performance data target manager, runs its initialization,
 * and hands it back.
 */
using System;
using Zenlanix.Tools;

namespace DataSystem
{
    public class DataSystemFacadeFactory
    {
        private Action<string> _logger;

        public DataSystemFacadeFactory(Action<string> logger = null)
        {
            _logger = logger;
        }
        
        public DataSystemFacade Create()
        {
            var dataTargetManager = new PerformanceActiveDataTargetManager();
            var dataSystemFacade = new DataSystemFacade(dataTargetManager);

            try
            {
                dataSystemFacade.Initialize();
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the facade is still returned even when
                // Initialize threw.
                Logger.Log(ex.StackTrace);
            }

            return dataSystemFacade;
        }
    }
}
