using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Contains methods for creating Stun and Turn messages
    /// </summary>
    internal static class RequestBuilderMethods
    {
        /// <summary>
        /// Lays out the 20-byte STUN header: 2-byte type, 2-byte length, 4-byte magic cookie, then
        /// the 12-byte transaction id. The order is fixed by the wire format, so the parts must not
        /// be reordered.
        /// </summary>
        public static byte[] CreateStunHeader(byte[] messageType, byte[] messageLength, byte[] transactionId)
        {
            List<byte[]> list = new List<byte[]>
            {
                messageType, 
                messageLength, 
                TurnConstants.MagicCookie, 
                transactionId
            };

            return ArrayMethods.CombineByteArrays(list);
        }

        /// <summary>
        /// Returns 12 random bytes, the size the header expects for a transaction id. Each request
        /// gets a fresh id so responses can be matched to it.
        /// </summary>
        public static byte[] CreateTransactionId()
        {
            using (var random = new RNGCryptoServiceProvider())
            {
                byte[] transactionId = new byte[12];
                random.GetBytes(transactionId);

                return transactionId;
            }
        }

        /// <summary>
        /// Produces a 24-byte attribute: a 4-byte attribute header followed by the 20-byte HMAC.
        /// The passed message must already contain every attribute that precedes this one.
        /// </summary>
        public static byte[] CreateMessageIntegrityAttribute(byte[] fullStunMessage, string userName, string password, byte[] realm)
        {
            // The length field is 0x0014, which is 20, the size of the HMAC that follows.
            byte[] messageIntegrityAttribute = 
                new byte[]
                {
                    TurnConstants.MessageIntegrityAttribute[0], 
                    TurnConstants.MessageIntegrityAttribute[1], 
                    0x00,
                    0x14
                };

            byte[] messageIntegrity = CreateMessageIntegrity(fullStunMessage, userName, password, realm);
            return ArrayMethods.CombineByteArrays(messageIntegrityAttribute, messageIntegrity);
        }

        /// <summary>
        /// Creates the required message integrity
        /// </summary>
        /// <param name="data">The stun request(+ some additional attributes) to the Turn server</param>
        /// <param name="userName">The user name </param>
        /// <param name="password">The password</param>
        /// <param name="realm">Realm for the server</param>
        /// <returns>The message integrity</returns>
        /// http://tools.ietf.org/html/rfc5766#section-17.1.1
        /// http://tools.ietf.org/html/rfc5766#section-17.1.3
        public static byte[] CreateMessageIntegrity(byte[] data, string userName, string password, byte[] realm)
        {
            // HMAC.Create() gives the platform's default HMAC, which yields the 20 bytes declared
            // in the attribute length.
            using (var hmac = HMAC.Create())
            {
                using (var md5 = MD5.Create())
                {
                    //As specified by http://tools.ietf.org/html/rfc5766#section-17.1.3 
                    var key = md5.ComputeHash(Encoding.UTF8.GetBytes(userName + ":" + Encoding.UTF8.GetString(realm) + ":" + password));
                
                    // The key is MD5 over "user:realm:password", for example "u:r:p". Changing the
                    // username, the realm bytes or the password changes the key.
                    hmac.Key = key;
                
                    // The hash covers all of data as given, so any byte appended afterwards is
                    // outside the check.
                    var calculatedMessageIntegrity = hmac.ComputeHash(data);
                    return calculatedMessageIntegrity;
                }
            }
        }

        /// <summary>
        /// Creates the required attributes for an authorized request
        /// </summary>
        /// <param name="nonce">Nonce from an Unauthorized 401 Turn response</param>
        /// <param name="userName">User name as configured in deploy settings</param>
        /// <param name="realm">The realm for the Turn server</param>
        /// <returns>The byte array with the required message attributes to successfully send an authorized request to the Turn server</returns>
        public static byte[] CreateAuthAttributes(IReadOnlyList<byte> nonce, 
            string userName, 
            IReadOnlyList<byte> realm)
        {
            //Never include space for MessageIntegrity. This will be provided in authentication methods. It is assumed that the rest of the attributes are in the message at the time of calculation
            var userNameAttribute = CreateUserNameAttribute(Encoding.UTF8.GetBytes(userName));
            // The nonce and realm are copied exactly as the server sent them, with no re-encoding.
            var nonceAttribute = CreateNonceAttribute(nonce.ToArray());
            var realmAttribute = CreateRealmAttribute(realm.ToArray());

            // Order is username, nonce, realm. Each part is already padded to a 4-byte boundary,
            // so the parts can simply be joined.
            var requestAttributeArray = ArrayMethods.CombineByteArrays(userNameAttribute, nonceAttribute, realmAttribute);

            return requestAttributeArray;
        }

        /// <summary>
        /// Pads to the next multiple of 4 using the value length, not the array length. For a
        /// length of 5 this adds 3 zero bytes, and for 8 it adds none.
        /// </summary>
        public static byte[] AddPadding(int length, byte[] arrayToPad)
        {
            // The length argument must be the value length. If the 4-byte attribute header were
            // counted too, the result would still be the same, because 4 is a multiple of 4.
            int padding = ((length % 4) == 0) ? 0 : (4 - (length % 4));
            if (padding == 0)
            {
                return arrayToPad;
            }

            byte[] paddingArray = new byte[padding];
            return ArrayMethods.CombineByteArrays(arrayToPad, paddingArray);
        }

        /// <summary>
        /// Creates the required username attribute
        /// </summary>
        /// <param name="userName">User name</param>
        /// <returns>Byte array with username attribute content</returns>
        /// http://tools.ietf.org/html/rfc5389#section-15.3 usename of the client)
        private static byte[] CreateUserNameAttribute(byte[] userName)
        {
            // The declared length is the unpadded value length. Casting to ushort wraps any value
            // longer than 65535 bytes.
            byte[] length = ArrayMethods.GetBytes((ushort)userName.Length);
            byte[] usernameAttribute = new byte[userName.Length + 4];
            usernameAttribute[0] = TurnConstants.UsernameAttribute[0];
            usernameAttribute[1] = TurnConstants.UsernameAttribute[1];
            usernameAttribute[2] = length[0];
            usernameAttribute[3] = length[1];
            for (int index = 0; index < userName.Length; index++)
            {
                usernameAttribute[index + 4] = userName[index];
            }
            // The padding bytes are not included in the declared length, so a reader must skip
            // them on its own.
            return AddPadding(userName.Length, usernameAttribute);
        }

        /// <summary>
        /// Creates the required realm attribute
        /// </summary>
        /// <param name="realm">The Realm received from the turn server</param>
        /// <returns>Byte array with realm attribute content</returns>
        /// http://tools.ietf.org/html/rfc5766#section-17.1.1
        private static byte[] CreateRealmAttribute(byte[] realm)
        {
            // Like the other attributes, the realm length excludes padding. The realm type code
            // comes first, then the length, then the value.
            byte[] length = ArrayMethods.GetBytes((ushort)realm.Length);
            
            byte[] realmAttribute = ArrayMethods.CombineByteArrays(TurnConstants.RealmAttribute, length);
            realmAttribute = ArrayMethods.CombineByteArrays(realmAttribute, realm);
            return AddPadding(realm.Length, realmAttribute);
        }
     
        /// <summary>
        /// Creates the required nonce attribute
        /// </summary>
        /// <param name="nonce">The nonce received from the turn server</param>
        /// <returns>Byte array with nonce attribute content</returns>
        /// http://tools.ietf.org/html/rfc5766#section-17.1.1
        //This attribute is utilized in the Session Initiation Protocol (SIP) [RFC3261] 
        //to protect against replay attacks.  
        //Its usage is optional in this specification.  
        //The value for this attribute is selected by the server, 
        //and can use one of several different formats.  
        //The recommended formats utilize a timestamp, 
        //a monotonically increasing state, or a uniqueness value.
        private static byte[] CreateNonceAttribute(byte[] nonce)
        {
            // This is the same layout as the username attribute: type, then unpadded length, then
            // the value bytes.
            byte[] length = ArrayMethods.GetBytes((ushort)nonce.Length);
            byte[] nonceAttribute = new byte[nonce.Length + 4];
            nonceAttribute[0] = TurnConstants.NonceAttribute[0];
            nonceAttribute[1] = TurnConstants.NonceAttribute[1];
            nonceAttribute[2] = length[0];
            nonceAttribute[3] = length[1];
            for (int index = 0; index < nonce.Length; index++)
            {
                nonceAttribute[index + 4] = nonce[index];
            }
            return AddPadding(nonce.Length, nonceAttribute);
        }
    }
}
