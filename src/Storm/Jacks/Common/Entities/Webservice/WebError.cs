/*
 * An error record that holds a numeric code, a message and an optional stack trace, which can be
 * set directly or through the constructor.
 */
namespace Storm.Jacks.Common.Entities.Webservice
{
    public class WebError
    {
        public WebError()
        {
        }

        /// <summary>
        /// stackTrace defaults to null, so callers may pass only the code and the message.
        /// </summary>
        public WebError(int errorCode, string errorMessage, string stackTrace = null)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            StackTrace = stackTrace;
        }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        public string StackTrace { get; set; }

        public override string ToString()
        {
            return string.Format(@"[WebError: ErrorCode={0}, ErrorMessage={1}, StackTrace={2}]", ErrorCode, ErrorMessage, StackTrace);
        }
    }
}
