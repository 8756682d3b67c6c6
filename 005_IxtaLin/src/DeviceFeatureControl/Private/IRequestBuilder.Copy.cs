/*
 * Builds version-dependent language and feature request strings, and trigger request data for one
 * feature.
 */
namespace IxtaLin.DeviceFeatureControl.Private
{
    using System;

    internal interface IRequestBuilder
    {
        string BuildLanguagesRequest(Version apiVersion);

        string BuildFeaturesRequest(Version apiVersion);

        TriggerFeatureRequestData BuildFeatureTriggerRequest(Feature feature);
    }
}
