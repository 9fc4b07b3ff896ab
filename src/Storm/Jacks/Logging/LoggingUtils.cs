/*
 * Logging helpers whose local methods have empty bodies. LogToServer sends a message to the web
 * log service with device info, prefixed with the calling file, method and line.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservices.Log;
using Storm.Jacks.Common.Entities.Webservices;
using System.Runtime.CompilerServices;

namespace Storm.Jacks.Logging
{
	/// <summary>
	/// Utilities for logging
	/// </summary>
	public static class LoggingUtils
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogWarning(string message) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogError(string message) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Log(string message) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogException(Exception message) {
		}

		/// <summary>
		/// NoInlining keeps this method and LogToServer as separate stack frames, which the fixed
		/// frame index below depends on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetCurrentClassMethodAndLine() {
			try {
				StackTrace st = new StackTrace(true);
				StackFrame sf = st.GetFrame(2);
				return sf.GetFileName().Substring(sf.GetFileName().LastIndexOf('/') + 1) + ":" + sf.GetMethod().Name + ":" + sf.GetFileLineNumber();
			} catch (Exception) {
				// Without line info the file name can be null and the call throws; in that case
				// the message gets an empty prefix.
				return string.Empty;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogToServer(string category, string message, MonoBehaviour behavior) {
			WebLogRequest request = new WebLogRequest() {
				Category = category,
				DeviceInfo = DeviceInfoHelper.GetDeviceInfo(),
				LogMessage = GetCurrentClassMethodAndLine() + "\n" + message
			};
			
			// The caller's MonoBehaviour runs the request coroutine.
			behavior.StartCoroutine(WebServices.Log.LogEvent(request, LogCallback));
		}
		
		/// <summary>
		/// An exception is logged in place of a server error when both are present.
		/// </summary>
		private static void LogCallback(WebWrapper<WebSuccessFailure> response, object requestObject, Exception ex) {
			if (ex != null) {
				LoggingUtils.LogException(ex);
			} else if (response.Error != null) {
				LoggingUtils.LogError(response.Error.ToString());
			}
		}
	}
}
