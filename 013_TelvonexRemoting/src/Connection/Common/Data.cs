using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// A value sent on its own (not as a call), with its declared type; data handlers pick it up by
    /// that type.
    /// </summary>
    public class Data
    {
        private Data(Type type, object obj)
        {
            Type = type;
            Object = obj;
        }

        public Type Type { get; }

        public object Object { get; }

        public static Data From<T>(T obj)
        {
            return new Data(typeof(T), obj);
        }

        public static Data From(Type type, object obj)
        {
            return new Data(type, obj);
        }

        public T As<T>()
        {
            return (T)Object;
        }

        public override string ToString()
        {
            return $"{Type.Name}: {Object}";
        }
    }
}
