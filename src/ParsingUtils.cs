using System;
using System.Collections.Specialized;

/// <summary>
/// Reads the query parameters of a link, such as the deep link the game is opened with.
/// </summary>
public static class ParsingUtils
{
    /// <summary>
    /// The parameters after the '?' (a '#' fragment left out), each value as it stands in the url:
    /// callers unescape what they need.
    /// </summary>
    public static NameValueCollection GetParamsFromUrl(string url)
    {
        NameValueCollection parameters = new NameValueCollection();
        int queryStart = url.IndexOf('?');
        string query = queryStart < 0 ? url : url.Substring(queryStart + 1);
        int fragmentStart = query.IndexOf('#');
        if (fragmentStart >= 0)
        {
            query = query.Substring(0, fragmentStart);
        }

        foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = pair.IndexOf('=');
            if (equals < 0)
            {
                parameters.Add(pair, "");
            }
            else
            {
                parameters.Add(pair.Substring(0, equals), pair.Substring(equals + 1));
            }
        }
        return parameters;
    }
}
