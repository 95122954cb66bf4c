using SytaTra.Models.Subscription;
using System;
using System.Threading.Tasks;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// SubscriptionService's public surface.
    /// </summary>
    public interface ISubscriptionService
    {
        Task<GetSubscriptionTypeResult> GetSubscriptionType(GetSubscriptionTypeParams getSubscriptionTypeParams);

        /// <summary>
        /// None of these members use the Async suffix, though all of them return tasks.
        /// </summary>
        Task<GetSubscriptionDataResult> GetSubscriptionDataSecure(GetSubscriptionDataParams getSubscriptionDataParams);

        Task<SubscriptionCoursesResult> GetSubscriptionCourses(CourseSubscriptionParams deviceSuscriptionParams);
    }
}
