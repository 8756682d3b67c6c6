using System;
using System.Collections.Concurrent;

namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    /// <summary>
    /// Holds the settings objects of the server, one per settings interface. Init empties it; Register replaces an
    /// earlier registration of the same interface.
    /// </summary>
    public static class SwiftSettingsService
    {
        private static readonly ConcurrentDictionary<Type, object> Settings = new ConcurrentDictionary<Type, object>();

        public static void Init()
        {
            Settings.Clear();
        }

        public static void Register<T>(T settings) where T : class
        {
            Settings[typeof(T)] = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public static T Get<T>() where T : class
        {
            if (Settings.TryGetValue(typeof(T), out var settings))
            {
                return (T)settings;
            }

            throw new InvalidOperationException($"No settings registered for {typeof(T).FullName}.");
        }
    }
}
