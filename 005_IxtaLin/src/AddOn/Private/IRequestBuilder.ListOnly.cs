/*
 * Builds the JSON body for the list-add-ons request at a given API version.
 */
using System;

namespace IxtaLin.AddOn.Private
{
    internal interface IRequestBuilder
    {
        string MakeListAllAddonsRequestData(Version apiVersion);
    }
}
