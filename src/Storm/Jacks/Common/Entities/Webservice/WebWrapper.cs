namespace Storm.Jacks.Common.Entities.Webservice
{
    /**
     * This is the format that the web service methods wrap their return objects into.
     */
    public class WebWrapper<T>
    {
        /// <summary>
        /// Error is null here, which marks the reply as successful.
        /// </summary>
        public WebWrapper(T response) : this(null, response)
        {
        }

        public WebWrapper(WebError error, T response)
        {
            Error = error;
            ResponseObject = response;
        }

        /// <summary>
        /// Leaves Error and ResponseObject at their defaults so a deserializer can fill them.
        /// </summary>
        public WebWrapper()
        {
        }

        /**
         * the error that will tell the client that an exception occured processing
         * the web service request. If there is no error then the cient should
         * check the get/responseObject, otherwise the client can ignore the return
         * value from get/responseObject
         */
        public WebError Error { get; set; }

        /// <summary>
        /// Only meaningful when Error is null.
        /// </summary>
        public T ResponseObject { get; set; }
    }
}
