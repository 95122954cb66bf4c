/*
 * Reply of GetSubscriptionCourses: a session Guid plus the courses as one string.
 */
using System;

namespace SytaTra.Models.Subscription
{
    public class SubscriptionCoursesResult
    {
        public Guid SessionID { get; set; }
        public string DeviceSubscriptionCourses { get; set; }
    }
}
