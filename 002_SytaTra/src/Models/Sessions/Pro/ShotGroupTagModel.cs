using Newtonsoft.Json;

namespace SytaTra.Models.Sessions.Pro
{
    /// <summary>
    ///     Class ShotGroupTagModel.
    /// </summary>
    public class ShotGroupTagModel
    {
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the tag group.
        /// </summary>
        /// <value>The tag group.</value>
        [JsonProperty("tagGroup")]
        public object TagGroup { get; set; }

        /// <summary>
        ///     Gets or sets the favorite flag.
        /// </summary>
        /// <value>The favorite flag.</value>
        public bool? Favorite { get; set; }

        /// <summary>
        ///     Gets or sets the json date time.
        /// </summary>
        /// <value>The json date time.</value>
        public string JsonDateTime { get; set; }

        /// <summary>
        ///     Gets or sets the used times.
        /// </summary>
        /// <value>The used times.</value>
        public int? UsedTimes { get; set; }

        /// <summary>
        ///     Gets or sets the selected flag.
        /// </summary>
        /// <value>The selected flag.</value>
        public bool? Selected { get; set; }

        /// <summary>
        ///     Gets or sets the last used.
        /// </summary>
        /// <value>The last used.</value>
        public string LastUsed { get; set; }
    }
}
