/*
 * Static mappers between the public DeviceService request and response types and the device API
 * types used by CertificateClient, plus a small DER encoder. The encoder turns an X.509
 * certificate's RSA private key into a PKCS#1 RSAPrivateKey byte array. The status mappers throw
 * BranenorProtocolException on a null status list, while the certificate-list mappers turn a null
 * array into an empty list. The encoder writes the key body to a separate stream first, because
 * DER needs the body's length before the body itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaLin.DeviceService.Private.Api;
using IxtaLin.DeviceService.Private.Api.DeviceServices;

namespace IxtaLin.DeviceService.Private
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Telvonex.Analyzers",
        "ReferenceToPrivateAnalyzer",
        Justification = "Device is an auto-generated type and it seems tricky to fix at the moment.")]
    internal class Convert
    {
        public static Api.DeviceServices.CreateCertificateRequest ToCreateCertificateRequest(DeviceService.CreateCertificateRequest createCertificateRequest)
        {
            return new Api.DeviceServices.CreateCertificateRequest(
                createCertificateRequest.CertificateId, createCertificateRequest.Subject, createCertificateRequest.ValidNotBefore,
                createCertificateRequest.ValidNotAfter);
        }

        public static DeviceService.CreateCertificateResponse ToCreateCertificateResponse(
            Api.DeviceServices.CreateCertificateResponse createCertificateResponse)
        {
            // Only the certificate ID and its binary data are carried over from the reply's
            // NvtCertificate.
            return new DeviceService.CreateCertificateResponse(createCertificateResponse.NvtCertificate.CertificateID,
                ToBinaryData(createCertificateResponse.NvtCertificate.Certificate1));
        }

        public static BinaryData ToBinaryData(Api.BinaryData createCertificateResponse)
        {
            // Keeps both the bytes and the content type reported by the device.
            return new BinaryData(createCertificateResponse.Data, createCertificateResponse.contentType);
        }

        public static Api.DeviceServices.DeleteCertificatesRequest ToDeleteCertificateRequest(DeviceService.DeleteCertificatesRequest deleteCertificatesRequest)
        {
            return new Api.DeviceServices.DeleteCertificatesRequest(deleteCertificatesRequest.CertificateIds.ToArray());
        }

        public static DeviceService.GetCertificatesStatusResponse ToGetCertificatesStatusResponse(
            Api.DeviceServices.GetCertificatesStatusResponse createCertificateResponse)
        {
            // A reply without a status list is treated as a protocol error instead of an empty
            // result.
            if (createCertificateResponse.CertificateStatus == null)
            {
                throw new BranenorProtocolException("CertificateStatus is null.");
            }

            return new DeviceService.GetCertificatesStatusResponse(ToCertificatesStatuses(createCertificateResponse.CertificateStatus));
        }

        public static IList<DeviceService.CertificateStatus> ToCertificatesStatuses(
            IEnumerable<Api.CertificateStatus> createCertificateResponse)
        {
            // Materialized into a list so the response does not hold a deferred query over the API
            // array.
            return createCertificateResponse.Select(ToCertificateStatus).ToList();
        }

        public static DeviceService.CertificateStatus ToCertificateStatus(Api.CertificateStatus certificateStatus)
        {
            return new DeviceService.CertificateStatus(certificateStatus.CertificateID, certificateStatus.Status);
        }

        public static Api.DeviceServices.SetCertificatesStatusRequest ToSetCertificatesStatusRequest(DeviceService.SetCertificatesStatusRequest setCertificatesStatusRequest)
        {
            // Mirrors the reply-side check: a request with no status list fails before anything is
            // sent.
            if (setCertificatesStatusRequest.CertificateStatus == null)
            {
                throw new BranenorProtocolException("CertificateStatus is null.");
            }
            
            return new Api.DeviceServices.SetCertificatesStatusRequest(ToCertificateStatuses(setCertificatesStatusRequest.CertificateStatus));
        }

        public static DeviceService.GetCertificatesResponse ToGetCertificatesResponse(
            Api.DeviceServices.GetCertificatesResponse getCertificatesResponse)
        {
            return new DeviceService.GetCertificatesResponse(ToCertificates(getCertificatesResponse.NvtCertificate));
        }

        /// <summary>
        /// Overload for CA replies; it reads CACertificate instead of NvtCertificate but produces
        /// the same response type.
        /// </summary>
        public static DeviceService.GetCertificatesResponse ToGetCertificatesResponse(
            Api.DeviceServices.GetCACertificatesResponse getCACertificatesResponse)
        {
            return new DeviceService.GetCertificatesResponse(ToCertificates(getCACertificatesResponse.CACertificate));
        }

        public static byte[] ToPrivateKey(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        {
            // ExportParameters(true) includes the private values D, P, Q, DP, DQ and InverseQ
            // written below; if the certificate has no RSA private key, GetRSAPrivateKey returns
            // null and this line throws.
            var rsaParameters = System.Security.Cryptography.X509Certificates.RSACertificateExtensions.GetRSAPrivateKey(certificate).ExportParameters(true);
            using var memoryStream = new MemoryStream();
            using BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // 0x30 is the DER SEQUENCE tag; its length is only known once the body is encoded,
            // which is why the body goes to bodyStream first.
            binaryWriter.Write((byte) 0x30);

            using MemoryStream bodyStream = new MemoryStream();
            BinaryWriter bodyWriter = new BinaryWriter(bodyStream);
            // A one-byte zero array encodes as INTEGER 0, the RSAPrivateKey version field; the
            // eight fields after it must stay in this order.
            EncodeIntegerBigEndian(bodyWriter, new byte[1]);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.Modulus!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.Exponent!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.D!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.P!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.Q!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.DP!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.DQ!);
            EncodeIntegerBigEndian(bodyWriter, rsaParameters.InverseQ!);
            int length = (int)bodyStream.Length;
            EncodeLength(binaryWriter, length);
            // GetBuffer can return a buffer longer than the data written, so exactly length bytes
            // are copied after the length header.
            binaryWriter.Write(bodyStream.GetBuffer(), 0, length);


            return memoryStream.ToArray();
        }

        /// <summary>
        /// Writes a DER length: values below 128 take one byte, larger ones take 0x80 plus the
        /// count of length bytes, followed by those bytes big-endian. For 300 (0x012C) the loop
        /// counts 2 bytes and writes 0x82 0x01 0x2C; for 128 it writes 0x81 0x80.
        /// </summary>
        private static void EncodeLength(BinaryWriter stream, int length)
        {
            if (length < 0x80)
            {
                // Short form
                stream.Write((byte)length);
            }
            else
            {
                // Long form
                var temp = length;
                var bytesRequired = 0;
                while (temp > 0)
                {
                    temp >>= 8;
                    bytesRequired++;
                }
                stream.Write((byte)(bytesRequired | 0x80));
                for (var i = bytesRequired - 1; i >= 0; i--)
                {
                    stream.Write((byte)(length >> (8 * i) & 0xff));
                }
            }
        }

        /// <summary>
        /// Writes a DER INTEGER from unsigned big-endian bytes: tag, length, then the value with
        /// leading zero bytes dropped and a 0x00 added when the top bit is set, so the value is
        /// never read as negative. Exponent 01 00 01 becomes 02 03 01 00 01; a 256-byte modulus
        /// starting with 0xC3 becomes 02 82 01 01 00 C3 and then its remaining 255 bytes.
        /// </summary>
        private static void EncodeIntegerBigEndian(BinaryWriter stream, byte[] value, bool forceUnsigned = true)
        {
            stream.Write((byte)0x02); // INTEGER

            // Skip all Leading Zeros
            var index = 0;
            foreach (var t in value)
            {
                if (t != 0)
                {
                    break;
                }

                index++;
            }

            // An empty or all-zero array still yields a valid one-byte INTEGER 0, which the
            // version field relies on.
            if (value.Length - index == 0)
            {
                // The input is all zeros, encode "ZERO"
                EncodeLength(stream, 0x01);
                stream.Write((byte)0x00);
                return;
            }

            // With forceUnsigned false, the top bit is left as a sign bit; every call in this
            // class uses the default of true.
            if (forceUnsigned && value[index] > 0x7f)
            {
                // Output is unsigned while the input is signed, the 
                // output need to be padded with a leading zero 
                EncodeLength(stream, value.Length - index + 1);
                stream.Write((byte)0x00);
            }
            else
            {
                EncodeLength(stream, value.Length - index);
            }

            for (var x = index; x < value.Length; x++)
            {
                stream.Write(value[x]);
            }
        }

        private static IList<DeviceService.Certificate> ToCertificates(IEnumerable<Api.Certificate> certificates)
        {
            // A missing certificate array from the device becomes an empty list, so neither
            // GetCertificatesResponse overload passes null on.
            return certificates == null ? new List<DeviceService.Certificate>() : certificates.Select(ToCertificate).ToList();
        }

        private static DeviceService.Certificate ToCertificate(Api.Certificate certificate)
        {
            return new DeviceService.Certificate(certificate.CertificateID, ToBinaryData(certificate.Certificate1));
        }

        private static Api.CertificateStatus[] ToCertificateStatuses(IEnumerable<DeviceService.CertificateStatus> certificateStatus)
        {
            return certificateStatus.Select(ToCertificateStatus).ToArray();
        }
        /// <summary>
        /// Reads the CertificateIdField and StatusField members of the public status type to build
        /// the API status object.
        /// </summary>
        private static Api.CertificateStatus ToCertificateStatus(DeviceService.CertificateStatus certificateStatus)
        {
            return new Api.CertificateStatus
            {
                CertificateID = certificateStatus.CertificateIdField,
                Status = certificateStatus.StatusField
            };
        }
    }
}
