/*
 * Builds the JSON bodies for the languages and getAllFeatures methods, and splits a feature's
 * RequestUrl into a path and parameters.
 */
using System;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal interface IRequestBuilder
    {
        string BuildLanguagesRequest(Version apiVersion);

        string BuildFeaturesRequest(Version apiVersion);

        TriggerFeatureRequestData BuildFeatureTriggerRequest(Feature feature);
    }
}
