/*
 * Maps an original type to a DTO type and converter by asking each registered IDtoConverter in
 * turn, caches the answer per type, and routes ToDto and FromDto to the cached converter. The
 * cache is shared state guarded by synRoot. CanConvertToDtoFrom or GetDtoTypeFrom must run for a
 * type before ToDto or FromDto, because those two read the cache through its indexer and throw
 * KeyNotFoundException for a type never probed. Each public method logs a warning and rethrows on
 * failure.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private
{
    [SingleInstance]
    internal class DtoConverterService : IDtoConverterService
    {
        /// <summary>
        /// Resolved only on the first probe inside TryGetConvertInfo, so the converter list is
        /// built when first needed and not at construction.
        /// </summary>
        private readonly Lazy<IEnumerable<IDtoConverter>> dtoConverters;
        private readonly object synRoot = new object();
        /// <summary>
        /// Per-type cache. A null value records that no converter accepted the type, so unsupported
        /// types are not probed again.
        /// </summary>
        private readonly Dictionary<Type, ConvertInfo> originalToDtoInfos = new Dictionary<Type, ConvertInfo>();

        public DtoConverterService(Lazy<IEnumerable<IDtoConverter>> dtoConverters)
        {
            this.dtoConverters = dtoConverters;
        }

        public bool CanConvertToDtoFrom(Type originalType)
        {
            try
            {
                ConvertInfo info;
                lock (synRoot)
                {
                    if (originalToDtoInfos.TryGetValue(originalType, out info))
                        return info != null;
                }
                
                // The converters are queried outside the lock. Two threads probing the same new
                // type may both compute it, and the later write replaces the earlier one.
                info = TryGetConvertInfo(originalType);
                lock (synRoot)
                {
                    originalToDtoInfos[originalType] = info;
                }

                return info != null;
            }
            catch (Exception e)
            {
                Log.Warn("Failed to check Dto type for {0}, {1}", originalType, e);
                throw;
            }
        }

        public Type GetDtoTypeFrom(Type originalType)
        {
            try
            {
                ConvertInfo info;
                lock (synRoot)
                {
                    originalToDtoInfos.TryGetValue(originalType, out info);
                }

                // A null here means either no entry yet or a cached negative result. In the second
                // case CanConvertToDtoFrom returns false from the cache and NotSupportedException
                // follows.
                if (info == null)
                {
                    if (!CanConvertToDtoFrom(originalType))
                        throw new NotSupportedException("Type not supported: " + originalType);

                    lock (synRoot)
                    {
                        info = originalToDtoInfos[originalType];
                    }
                }

                return info.DtoType;
            }
            catch (Exception e)
            {
                Log.Warn("Failed to get Dto type for {0}, {1}", originalType, e);
                throw;
            }
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            try
            {
                ConvertInfo info;
                lock (synRoot)
                {
                    info = originalToDtoInfos[originalType];
                }

                return info.Converter.ToDto(originalObject, originalType, context);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to convert to Dto {0}, {1}", originalType, e);
                throw;
            }
        }

        public object FromDto(object dtoObject, Type originalTargetType, DataContext context)
        {
            try
            {
                ConvertInfo info;
                lock (synRoot)
                {
                    info = originalToDtoInfos[originalTargetType];
                }
                return info.Converter.FromDto(dtoObject, originalTargetType, context);
            }
            catch (Exception e)
            {
                Log.Warn("Failed to convert from Dto to {0}, {1}", originalTargetType, e);
                throw;
            }
        }

        private ConvertInfo TryGetConvertInfo(Type originalType)
        {
            // Converters are asked in enumeration order and the first non-null DTO type wins, so
            // registration order decides between converters that accept the same type.
            foreach (var converter in dtoConverters.Value)
            {
                var dtoType = converter.TryGetDtoType(originalType);
                if (dtoType != null)
                {
                    return new ConvertInfo(dtoType, converter);
                }
            }
            return null;
        }

        private class ConvertInfo
        {
            public ConvertInfo(Type dtoType, IDtoConverter converter)
            {
                DtoType = dtoType;
                Converter = converter;
            }

            public IDtoConverter Converter { get; private set; }

            public Type DtoType { get; private set; }
        }
    }
}
