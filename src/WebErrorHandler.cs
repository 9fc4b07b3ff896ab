/*
 * Checks a web response and its exception together. Returns false only when there is no exception,
 * the response exists and it carries no Error; any other case returns true and may set a message
 * for the user.
 */
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Logging;
using System;

public static class WebErrorHandler
{
    public static bool ResponseHasError<T>(this WebWrapper<T> response, Exception ex, out string displayErrorMessage)
    {
        displayErrorMessage = null;
        if (ex == null && response != null && response.Error == null)
        {
            return false;
        }

        // The exception is checked first, so when one is present, displayErrorMessage stays null
        // even if a response with an error also came back.
        if (ex != null)
        {
            LoggingUtils.LogException(ex);
        }
        else if (response == null)
        {
            LoggingUtils.LogError("Web result was null");
            displayErrorMessage = ConstantText.DIALOG_ERROR_NETWORK;
        }
        else
        {
            LoggingUtils.Log("Web Error: " + response.Error);
            displayErrorMessage = response.Error.ErrorMessage;
        }
        return true;
    }
}
