using System;

namespace SytaTra.Models.Sessions
{
    /// <summary>
    /// Has the params for Session with Play endpoint.
    /// </summary>
    public class StartPlaySessionParams
    {
        /// <summary>
        /// Gets or sets the tracking ID.
        /// </summary>
        /// <value>The tracking ID.</value>
        public string TrackingID { get; set; }
        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        /// <value>The authorization token.</value>
        public Guid AuthorizationToken { get; set; }
        /// <summary>
        /// Gets or sets the application unique identifier.
        /// </summary>
        /// <value>The application unique identifier.</value>
        public Guid ApplicationGuid { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment { get; set; }
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public string Location { get; set; }
        /// <summary>
        /// Gets or sets the event name.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName { get; set; } = "SessionCreation";
        /// <summary>
        /// Gets or sets the date of the session.
        /// </summary>
        /// <value>The session date.</value>
        public DateTime? SessionDate { get; set; }
        /// <summary>
        /// Gets or sets the name of the sub event.
        /// </summary>
        /// <value>The name of the sub event.</value>
        public string SubEventName { get; set; }
        /// <summary>
        /// Gets or sets the play round unique identifier.
        /// </summary>
        /// <value>The play round unique identifier.</value>
        public Guid PlayRoundID { get; set; }
        /// <summary>
        /// Gets or sets the course unique identifier.
        /// </summary>
        /// <value>The course unique identifier.</value>
        public Guid CourseGuid { get; set; }
        /// <summary>
        /// Gets or sets the ground type.
        /// </summary>
        /// <value>The ground type.</value>
        public string Ground { get; set; }
        /// <summary>
        /// Gets or sets the green speed.
        /// </summary>
        /// <value>The green speed.</value>
        public float? GreenSpeed { get; set; }
        /// <summary>
        /// Gets or sets the pin placement.
        /// </summary>
        /// <value>The pin placement.</value>
        public string PinPlacement { get; set; }
        /// <summary>
        /// Gets or sets the stroke limit.
        /// </summary>
        /// <value>The stroke limit.</value>
        public int StrokeLimit { get; set; }
        /// <summary>
        /// Gets or sets the scoring.
        /// </summary>
        /// <value>The scoring.</value>
        public string Scoring { get; set; }
        /// <summary>
        /// Gets or sets the name of the tee.
        /// </summary>
        /// <value>The name of the tee.</value>
        public string TeeName { get; set; }
        /// <summary>
        /// Gets or sets the tee color.
        /// </summary>
        /// <value>The tee color.</value>
        public string TeeColor { get; set; }

        /// <summary>
        /// Gets or sets the practice enabled.
        /// </summary>
        /// <value>The practice enabled.</value>
        public bool PracticeEnabled { get; set; } = true;
        /// <summary>
        /// Gets or sets the lie penalty enabled.
        /// </summary>
        /// <value>The lie penalty enabled flag.</value>
        public bool LiePenaltyEnabled { get; set; } = true;
        /// <summary>
        /// Gets or sets the clouds.
        /// </summary>
        /// <value>The clouds.</value>
        public float? Clouds { get; set; }
        /// <summary>
        /// Gets or sets the wind m/s.
        /// </summary>
        /// <value>The wind m/s.</value>
        public float? Wind_MS { get; set; }
        /// <summary>
        /// Gets or sets the rain.
        /// </summary>
        /// <value>The rain.</value>
        public float? Rain { get; set; }
        /// <summary>
        /// Gets or sets the fog.
        /// </summary>
        /// <value>The fog.</value>
        public float? Fog { get; set; }
        /// <summary>
        /// Gets or sets the temperature c.
        /// </summary>
        /// <value>The temperature in C.</value>
        public float? Temperature_C { get; set; }
        /// <summary>
        /// Gets or sets the time of day.
        /// </summary>
        /// <value>The time of day.</value>
        public float? TimeOfDay { get; set; }
        /// <summary>
        /// Gets or sets the elevation m.
        /// </summary>
        /// <value>The elevation m.</value>
        public float? Elevation_M { get; set; }
        /// <summary>
        /// Gets or sets the putting.
        /// </summary>
        /// <value>The putting.</value>
        public string Putting { get; set; }
        /// <summary>
        /// Gets or sets the gimme distance m.
        /// </summary>
        /// <value>The gimme distance m.</value>
        public float? GimmeDistance_M { get; set; }
        /// <summary>
        /// Gets or sets the automatic put strokes.
        /// </summary>
        /// <value>The automatic put strokes.</value>
        public float? AutoPutStrokes { get; set; }
        /// <summary>
        /// Gets or sets the mulligans.
        /// </summary>
        /// <value>The mulligans.</value>
        public int? Mulligans { get; set; }
        /// <summary>
        /// Gets or sets the tee number.
        /// </summary>
        /// <value>The tee number.</value>
        public float? TeeNumber { get; set; }
        /// <summary>
        /// Gets or sets the holes.
        /// </summary>
        /// <value>The holes.</value>
        public int[] Holes { get; set; }
    }
}
