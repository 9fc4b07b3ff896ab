namespace LanvoDor.Simplex
{
    using System;
    using System.Collections;
    using System.Text;
    using LanvoDor.Simplex.Serialization;
    using Common.Entities;
    using Storm.Jacks.Logging;
    using UnityEngine;

    /// <summary>
    /// A structure containing a web service request.  This captures all the nessessary information to make a web service request and get the result.
    /// </summary>
    public class WebServiceRequest<T>
        where T : class
    {
        /// <summary>
        /// The amount of time (20 seconds) to wait before declaring a timeout.
        /// </summary>
        private const float TIMEOUT = 20f;

        /// <summary>
        /// Cached copy of the tracked bundle.  This is the quickest way to retrieve the version number.
        /// </summary>
        private static TrackedBundleVersionInfo sCurrentVersionInfo = new TrackedBundleVersion().current;

        /// <summary>
        /// Indicate the type of http request to make - either get or post
        /// </summary>
        private SyrotecWebRequest.HTTPRequestType _requestType;

        /// <summary>
        /// The url destination of the rest endpoint.
        /// </summary>
        private string _url;

        /// <summary>
        /// The content that should be sent to the server rest service (http POST).
        /// </summary>
        private object _content;

        /// <summary>
        /// The receipient should be notified of web service results.
        /// </summary>
        private Action<T, object, Exception> _callback;

        private bool _shouldShowSpinner;

        internal WebServiceRequest(SyrotecWebRequest.HTTPRequestType requestType, string url, object content, Action<T, object, Exception> callback, bool shouldShowSpinner = true)
        {
            this._requestType = requestType;
            this._url = url;
            this._content = content;
            this._callback = callback;
            this._shouldShowSpinner = shouldShowSpinner;
        }

        public SyrotecWebRequest.HTTPRequestType RequestType
        {
            get { return this._requestType; }
        }

        public string Url
        {
            get { return this._url; }
        }

        public object Content
        {
            get { return this._content; }
        }

        public Action<T, object, Exception> Callback
        {
            get { return this._callback; }
        }

        /// <summary>
        /// The spinner is shown before the coroutine starts. CallbackWithResult is the only place
        /// that stops it, so every exit path must go through it.
        /// </summary>
        internal IEnumerator StartRequest()
        {
            if (this._shouldShowSpinner)
            {
                UIUtils.ShowActivityIndicator();
            }

            LoggingUtils.Log("Starting Request");

            return this.DoWebRequest();
        }

        private IEnumerator DoWebRequest()
        {
            // Since the coroutine waits exactly 1 frame by giving null to the iterator, we need to yield briefly to allow
            // the UI to update to show the loading indicator.
            yield return new WaitForSeconds(0.0f);

            // First, check if there is even internet..
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // No request exists yet, so null is passed and there is nothing to dispose.
                bool cleanedUp;

                this.CallbackWithResult(null, new Exception("No internet connection"), null, out cleanedUp);

                yield break;
            }

            LoggingUtils.Log("pre www");
            UnityEngine.WWW request = null;

            LoggingUtils.Log("Starting request");

            try
            {
                // http://docs.unity3d.com/ScriptReference/WWW.html
                // List of the headers to send with the http request.  This determines what auth to use, content type, etc.
                Hashtable headers = new Hashtable();
                headers.Add("Content-Type", "application/json");
                headers.Add("Accept", "application/json");
                // The platform header is always sent as Android, whatever the device.
                headers.Add("Client-Platform", CommonConstants.PlatformType.UNITY_ANDROID.ToString());
                headers.Add("Client-Version", sCurrentVersionInfo.version);

                // Add web credentials if they are set.
                if (WebCredentialsManager.GetCredentialsHeader() != null)
                {
                    // The header is fetched a second time, so it could differ from the value just
                    // checked. Logging header.First sits outside the null check.
                    global::Tuple<string, string> header = WebCredentialsManager.GetCredentialsHeader();
                    if (header != null)
                    {
                        headers.Add(header.First, header.Second);
                    }

                    LoggingUtils.Log("Adding header:" + header.First);
                }

                // What this request shouldark the content as ( http://en.wikipedia.org/wiki/List_of_HTTP_headers )
                byte[] formData = null;
                if (this._content != null)
                {
                    formData = this._content.Serialize();
                    LoggingUtils.Log("Sending:\n" + Encoding.GetEncoding("ISO-8859-1").GetString(formData) + "\n");
                }
                else
                {
                    // With no content, a one-byte body is still sent.
                    formData = new byte[1];
                }

                // Any request type other than Get or Post leaves the request null. The wait loop
                // below is then skipped.
                switch (this._requestType)
                {
                    case SyrotecWebRequest.HTTPRequestType.Get:
                        {
                            // GET requests are built without the headers table, so neither the
                            // credentials nor the version headers are sent on them.
                            request = new UnityEngine.WWW(this._url);
                        }

                        break;
                    case SyrotecWebRequest.HTTPRequestType.Post:
                        {
                            // Start the web request
                            request = new UnityEngine.WWW(this._url, formData, headers);
                        }

                        break;
                }

                LoggingUtils.Log(
                    "Calling: " + this._url
                    + " with " + formData.Length + " bytes.");
            }
            catch (Exception creationException)
            {
                LoggingUtils.Log("Exception setting up do web request." + creationException);
                bool cleanedUp;

                this.CallbackWithResult(null, creationException, request, out cleanedUp);

                yield break;
            }

            // Uses realtimeSinceStartup so the timeout still runs when Time.timeScale is zero or
            // paused. The request gets 20 seconds from this point.
            float waitStartTime = UnityEngine.Time.realtimeSinceStartup;
            while (request != null && !request.isDone)
            {
                if (UnityEngine.Time.realtimeSinceStartup - waitStartTime < WebServiceRequest<T>.TIMEOUT)
                {
                    yield return null;
                }
                else
                {
                    LoggingUtils.Log("!!!There was a timeout!");

                    bool cleanedUp;
                    this.CallbackWithResult(null, new TimeoutException(), request, out cleanedUp);
                    // The request is still in flight, so it cannot be disposed yet. Yielding it
                    // waits until Unity finishes it, and then it is disposed.
                    if (!cleanedUp && request != null)
                    {
                        yield return request;
                        request.Dispose();
                        request = null;
                    }

                    yield break;
                }
            }

            // Look at the results, if there is an error
            if (!string.IsNullOrEmpty(request.error))
            {
                LoggingUtils.Log("!!!!exception!: " + request.error);

                bool cleanedUp;
                this.CallbackWithResult(null, new Exception(request.error), request, out cleanedUp);
                if (!cleanedUp && request != null)
                {
                    yield return request;
                    request.Dispose();
                    request = null;
                }

                yield break;
            }

            LoggingUtils.Log("Got response: " + request.text);

            T objectToDeliverToCaller = null;
            Exception deserilizationException = null;

            // A reply that fails to parse is handed to the caller as the exception, with no
            // result.
            try
            {
                // Attempt to deserialize the response into an object
                objectToDeliverToCaller = request.text.Deserialize<T>();
            }
            catch (Exception e)
            {
                deserilizationException = e;
            }

            if (deserilizationException != null)
            {
                bool cleanedUp;
                this.CallbackWithResult(null, deserilizationException, request, out cleanedUp);

                if (!cleanedUp && request != null)
                {
                    yield return request;
                    request.Dispose();
                    request = null;
                }

                yield break;
            }

            bool requestCleanedPostCallback;
            this.CallbackWithResult(objectToDeliverToCaller, null, request, out requestCleanedPostCallback);

            if (!requestCleanedPostCallback && request != null)
            {
                yield return request;
                request.Dispose();
                request = null;
            }
        }

        /// <summary>
        /// Calls the callback at most once, then nulls it so a later path cannot deliver twice.
        /// cleanedUp is false only when the request is still running and the caller must dispose it
        /// after it finishes.
        /// </summary>
        private void CallbackWithResult(T result, Exception ex, UnityEngine.WWW request, out bool cleanedUp)
        {
            cleanedUp = true;

            if (this._callback != null)
            {
                LoggingUtils.Log("Calling back to the caller.");

                try
                {
                    this._callback(result, this._content, ex);
                }
                catch (Exception e)
                {
                    // If the caller's own handler throws, it is called once more with a generic
                    // error. An exception thrown by that second call propagates out of this
                    // method.
                    LoggingUtils.Log("Exception while calling back to the caller.  Retrying with an error: " + e);
                    this._callback(null, this._content, new JacksWebException("Sorry we dropped the ball! Try again."));
                }

                this._callback = null;
            }

            // The spinner is stopped here even when no callback was registered.
            if (this._shouldShowSpinner)
            {
                LoggingUtils.Log("Stoping activity indicator");
                UIUtils.StopActivityIndicator(false);
            }

            LoggingUtils.Log("Done calling back.  Trying to clean up");

            if (request != null)
            {
                if (!request.isDone)
                {
                    cleanedUp = false;
                    return;
                }

                try
                {
                    // Nulling the parameter does not clear the caller's variable. The caller skips
                    // its own dispose only because cleanedUp stays true.
                    request.Dispose();
                    request = null;
                    cleanedUp = true;
                }
                catch (Exception)
                {
                    LoggingUtils.Log("Failed to dispose www request.");
                }
            }
        }
    }
}
