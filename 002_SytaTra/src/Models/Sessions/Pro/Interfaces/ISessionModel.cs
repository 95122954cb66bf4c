/*
 * Common session contract that the live and performance session interfaces both extend; every
 * member is nullable or a string, so none has to be set.
 */
using System;

namespace SytaTra.Models.Sessions.Pro.Interfaces
{
    public interface ISessionModel
    {
        Guid? AppModuleId { get; set; }

        string Comment { get; set; }

        DateTime? Created { get; set; }

        DateTime? Ended { get; set; }

        string Name { get; set; }

        Guid? SessionGuid { get; set; }

        int? ShotCount { get; set; }
    }
}
