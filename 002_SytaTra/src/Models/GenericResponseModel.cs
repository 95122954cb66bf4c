/*
 * Generic envelope holding a status code string, a reason phrase, an optional ErrorCode and a
 * payload of type T, all settable.
 */
namespace SytaTra.Models
{
    public class GenericResponseModel<T>
    {
        #region Public & Overriden Methods
        public string? StatusCode { get; set; }
        public string? ReasonPhrase { get; set; }
        public ErrorCode? ErrorCode { get; set; }
        public T Data { get; set; }

        #endregion
    }
}
