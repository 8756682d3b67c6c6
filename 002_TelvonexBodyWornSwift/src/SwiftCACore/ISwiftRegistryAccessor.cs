/*
 * Reads and writes named values under one registry key. Each typed getter comes in a nullable form
 * and in a form that takes a fallback default. Setters take either one value or a dictionary of
 * values, and the remaining members test, enumerate or delete keys and values.
 * SwiftServerAdminSettings reaches it through SwiftRegistryAccessor, using the nullable getters
 * and the single-value setters.
 */
using System.Collections.Generic;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftRegistryAccessor
    {
        string GetString(string valueAddress);

        int? GetInteger(string valueAddress);

        bool? GetBoolean(string valueAddress);

        string GetString(string valueAddress, string defaultValue);

        int GetInteger(string valueAddress, int defaultValue);

        bool GetBoolean(string valueAddress, bool defaultValue);

        IDictionary<string, object> GetAllSubValues();

        void Set(string valueAddress, string value);

        void Set(string valueAddress, int value);

        void Set(string valueAddress, bool value);

        void Set(IDictionary<string, object> values);

        bool SubKeyExists(string subKeyPath);

        void DeleteRootKey();

        void DeleteValue(string valueAddress);

        bool IsEmpty();
    }
}
