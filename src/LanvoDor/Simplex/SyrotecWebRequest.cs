/*
 * Entry point for web calls. SendWebRequest is not an iterator, so the logging and the
 * WebServiceRequest construction happen at call time. The enumerator it returns, from
 * StartRequest, must then be run as a coroutine for the request to proceed and reach the callback.
 * JacksWebException carries only a message.
 */
using System;
using LanvoDor.Simplex.Serialization;
using Storm.Jacks.Logging;
using UnityEngine;
using System.Collections;

namespace LanvoDor.Simplex
{
    public class JacksWebException : Exception {
        public JacksWebException(string exceptionString) : base(exceptionString){
        }
    }


    public class SyrotecWebRequest
    {
        public enum HTTPRequestType
        {
            Get,
            Post
        };

        internal static Hashtable threads = new Hashtable();

        public static IEnumerator SendWebRequest<T>(HTTPRequestType requestType, String url, object content, Action<T, object, Exception> callback, bool shouldShowSpinner=true) where T:class
        {
            LoggingUtils.Log("Starting call to: " + url);
            WebServiceRequest<T> request = new WebServiceRequest<T>(requestType, url, content, callback, shouldShowSpinner);
            return request.StartRequest(); 
        }
    }
}
