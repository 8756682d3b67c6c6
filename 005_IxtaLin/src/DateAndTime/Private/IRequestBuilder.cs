/*
 * Builds name/value query parameters to set a time, set it as local time, or read the time.
 */
using System;
using System.Collections.Specialized;

namespace IxtaLin.DateAndTime.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection MakeSetDateAndTimeRequest(DateTime dateTime); 
        NameValueCollection MakeSetLocalDateAndTimeRequest(DateTime dateTime);
        NameValueCollection MakeGetDateAndTimeRequest();
    }
}
