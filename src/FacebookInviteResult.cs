/*
 * Plain data holder: a list of strings named to and a single request string.
 */
using System;
using System.Collections.Generic;

public class FacebookInviteResult
{
    public List<String> to;
    public String request;
}
