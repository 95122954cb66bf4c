using System;

namespace SytaTra.Models.League
{
    /// <summary>
    /// Has league image.
    /// </summary>
    public class Image
    {
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public Guid Guid { get; set; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public string FileType { get; set; }
        /// <summary>
        /// Gets or sets the file bytes.
        /// </summary>
        /// <value>The file bytes.</value>
        public long? FileBytes { get; set; }
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public string Data { get; set; }
    }
}
