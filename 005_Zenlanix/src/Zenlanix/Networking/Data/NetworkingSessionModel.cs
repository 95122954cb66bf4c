/*
 * Holds the summary of one session already stored online; the upload controller fills a list of
 * these for the upload-limit popup.
 */
using System;
using SelmeDex;
using Newtonsoft.Json;

namespace Zenlanix.Networking.Data
{
    public class NetworkingSessionModel
    {
        public string AppModuleID { set; get; }

        public string AppModuleName { set; get; }

        public string Comment { set; get; }

        public DateTime Created { set; get; }

        public DateTime Ended { set; get; }

        public string Name { set; get; }

        public string Guid { set; get; }

        public string ShotsPlayedCount { set; get; }
    }
}
