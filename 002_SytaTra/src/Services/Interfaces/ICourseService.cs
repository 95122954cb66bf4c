using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SytaTra.Models;
using SytaTra.Models.Course;
using SytaTra.Models.Licensing;

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// CourseService's public surface.
    /// </summary>
    public interface ICourseService
    {
        /// <summary>
        /// This is the only member here that wraps its list in GenericResponseModel.
        /// </summary>
        Task<GenericResponseModel<List<CourseLicensesResponse>>> GetCourseLicenses(CourseLicensesParams courseLicensesParams);

        Task<List<CourseResult>> GetCoursesAsync(string fsTracking);

        Task<List<CourseResult>> GetCoursesAsync(string fsTracking, string licenseType);

        /// <summary>
        /// Activation and deactivation both key on the fsTracking string together with the course
        /// Guid.
        /// </summary>
        Task ActivateCourseAsync(string fsTracking, Guid courseGuid);

        Task DeactivateCourseAsync(string fsTracking, Guid courseGuid);

        Task RedeemCourseUsingCodeAsync(RedeemCourseParam courseActivationParam);
    }
}
