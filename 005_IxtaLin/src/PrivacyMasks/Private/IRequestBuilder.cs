/*
 * Builds the request parameters for each privacy mask call, with overloads that mirror the
 * client's two forms. One form takes only the mask or its name, and the other also takes the video
 * source. The pixel-based add, update and list builders also receive the resolution and rotation.
 * Listing the device-wide masks needs no arguments.
 */
using IxtaLin.PrivacyMasks.Parameters;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System;

namespace IxtaLin.PrivacyMasks.Private
{
    internal interface IRequestBuilder
    {
        NameValueCollection CreateAddPrivacyMaskParameters(PrivacyMask privacyMask);

        NameValueCollection CreateAddPrivacyMaskParameters(BranenorVideoSource videoSource, PixelBasedPrivacyMaskParameter privacyMask, ResolutionParameter resolution, RotationParameter rotation);

        NameValueCollection CreateUpdatePrivacyMaskParameters(BranenorVideoSource videoSource, PixelBasedPrivacyMaskParameter privacyMask, ResolutionParameter resolution, RotationParameter rotation);

        NameValueCollection CreateRemovePrivacyMaskParameters(string name);

        NameValueCollection CreateRemovePrivacyMaskParameters(BranenorVideoSource videoSource, string name);

        NameValueCollection CreateListPrivacyMaskParameters();

        NameValueCollection CreateListPixelBasedPrivacyMaskParameters(BranenorVideoSource videoSource, ResolutionParameter resolution, RotationParameter rotation);
    }
}
