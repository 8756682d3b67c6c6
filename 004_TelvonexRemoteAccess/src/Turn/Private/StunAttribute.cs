/*
 * Holds one parsed STUN attribute as its type and raw value bytes; the parser creates one per
 * attribute it reads, and ToString shows only the type.
 */
using System.Collections.Generic;
using Telvonex.RemoteAccess.Common;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// A STUN attribute, see https://tools.ietf.org/html/rfc5389#section-15.
    /// </summary>
    internal class StunAttribute
    {
        public StunAttribute(StunAttributeType attributeType, IReadOnlyList<byte> value)
        {
            // Null values are rejected, but an empty value is allowed for zero-length attributes.
            Parameter.RequiresNotNull(value);

            AttributeType = attributeType;
            Value = value;
        }

        public StunAttributeType AttributeType { get; private set; }
        public IReadOnlyList<byte> Value { get; private set; }

        public override string ToString()
        {
            return AttributeType.ToString();
        }
    }
}
