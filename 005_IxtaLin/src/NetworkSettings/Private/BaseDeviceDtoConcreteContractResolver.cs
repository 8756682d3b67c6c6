/*
 * Keeps concrete BaseDeviceDto subclasses free of any converter the default resolver would attach,
 * so they deserialize through their constructors, while abstract and unrelated types resolve as
 * usual.
 */
using System;
using IxtaLin.NetworkSettings.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace IxtaLin.NetworkSettings.Private
{
    internal class BaseDeviceDtoConcreteContractResolver : DefaultContractResolver
    {
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (typeof(BaseDeviceDto).IsAssignableFrom(objectType) && !objectType.IsAbstract)
            {
                return null;
            }

            return base.ResolveContractConverter(objectType);
        }
    }
}
