/*
 * Error record pairing a Guid identifier with optional description and message text.
 */
using System;

namespace SytaTra.Models
{
    public class ErrorCode
    {
        public Guid Id { get; set; }
        public string? Description { get; set; }
        public string? Message { get; set; }
    }
}
