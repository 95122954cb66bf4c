/*
 * Device Guid and optional key, serialized as the JSON body by GetSubscriptionCourses.
 */
using System;

namespace SytaTra.Models.Subscription
{
    public class CourseSubscriptionParams
    {
        public Guid DeviceID { get; set; }
        public string? DeviceKey { get; set; }
    }

}
