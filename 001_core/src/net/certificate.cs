/*
 * Provides a pinned-certificate check for TLS connections. certificate_validation matches the
 * RemoteCertificateValidationCallback signature and accepts any certificate the platform already
 * validated. Otherwise it accepts only a certificate contained in a collection built from the PEM
 * text embedded in get_certificate. That collection is built on the first call and cached in a
 * static field, so every later caller gets the same instance.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;

using core.net;
using core.system.text;

namespace core.net {
    public static class certificate {
        static X509CertificateCollection _collection = null;

        // 인증서...
        public static void get_certificate(ref X509CertificateCollection collection_) {
            // 인증서 이미 만들었음...
            if(_collection != null) {
                // The ref argument is replaced with the shared collection, so anything a caller
                // adds to it is seen by every later check.
                collection_ = _collection;
                return;
            }

            // 콜렉션 생성...
            _collection = new X509CertificateCollection();

            string cert = @"-----BEGIN CERTIFICATE-----
MIIGQDCCBSigAwIBAgIQfOc22Q0i4Rvo3UVWAalxoTANBgkqhkiG9w0BAQsFADCB
jzELMAkGA1UEBhMCR0IxGzAZBgNVBAgTEkdyZWF0ZXIgTWFuY2hlc3RlcjEQMA4G
A1UEBxMHU2FsZm9yZDEYMBYGA1UEChMPU2VjdGlnbyBMaW1pdGVkMTcwNQYDVQQD
Ey5TZWN0aWdvIFJTQSBEb21haW4gVmFsaWRhdGlvbiBTZWN1cmUgU2VydmVyIENB
MB4XDTIwMDMwMjAwMDAwMFoXDTIyMDUzMTIzNTk1OVowHjEcMBoGA1UEAwwTKi5w
bGF5dmVnYXNzbG90LmNvbTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEB
AK+1WIMgvXTcRO9v/+6yikroF9tt/eMNVwfXJxLE7hkJwHi2FXwlVI8q07//G86M
EeRYAauPOoocUxE3Z0/NC1zMPCX8yRf+HgprGdgW9xFybspNOLBG24FqODRG3uAh
l/PczpYuJnGOJDY/erxmIUOZnb1BNiJ4vszqfqrjD+RohVxX7y49FR15KYLAJvtf
jCe8LEJ+OVjx+hNFfAORNGKEv4q6T9AtyOMg6G2/mgr9SVXb59atvXg+dNjbZT3S
+334de1QvfDaCamnyvMaEnImprXsXlN/EO2fVW5+rsxhwpt2oLUUqOkK6Dvw4bYq
DSxwTS/vopTm/n/I7wn5GvUCAwEAAaOCAwYwggMCMB8GA1UdIwQYMBaAFI2MXsRU
rYrhd+mb+ZsF4bgBjWHhMB0GA1UdDgQWBBQzD3Xm1JYwvXznlBg5rmQx/A4gIDAO
BgNVHQ8BAf8EBAMCBaAwDAYDVR0TAQH/BAIwADAdBgNVHSUEFjAUBggrBgEFBQcD
AQYIKwYBBQUHAwIwSQYDVR0gBEIwQDA0BgsrBgEEAbIxAQICBzAlMCMGCCsGAQUF
BwIBFhdodHRwczovL3NlY3RpZ28uY29tL0NQUzAIBgZngQwBAgEwgYQGCCsGAQUF
BwEBBHgwdjBPBggrBgEFBQcwAoZDaHR0cDovL2NydC5zZWN0aWdvLmNvbS9TZWN0
aWdvUlNBRG9tYWluVmFsaWRhdGlvblNlY3VyZVNlcnZlckNBLmNydDAjBggrBgEF
BQcwAYYXaHR0cDovL29jc3Auc2VjdGlnby5jb20wMQYDVR0RBCowKIITKi5wbGF5
dmVnYXNzbG90LmNvbYIRcGxheXZlZ2Fzc2xvdC5jb20wggF8BgorBgEEAdZ5AgQC
BIIBbASCAWgBZgB1AEalVet1+pEgMLWiiWn0830RLEF0vv1JuIWr8vxw/m1HAAAB
cJmflgoAAAQDAEYwRAIgSO+nfoaGiIZPH91QGsD75hSnEyNF2bNU/HMSjPqFV9MC
IDOueGTPjdIz5DyvkgBf4d5WYhgP2dRRgt/5rIX09TLLAHYA36Veq2iCTx9sre64
X04+WurNohKkal6OOxLAIERcKnMAAAFwmZ+V1wAABAMARzBFAiBCqyOAYQlHbTND
AKQZ5OOOj+FBNFlLaNUgzh8xV3lXngIhAK8Vdb5FxA/qYedrTU/8eG2609rC+B7O
G9EcMuH1sB0TAHUAQcjKsd8iRkoQxqE6CUKHXk4xixsD6+tLx2jwkGKWBvYAAAFw
mZ+V/AAABAMARjBEAiBBtRrm9MplfZ4KF941oNoqWYCg0qRZytQpk1/gaInorgIg
LI81MtYvC9V7DiMAzaZAcuIUWF8Ao4Qaqhey96S60nUwDQYJKoZIhvcNAQELBQAD
ggEBAEBzGXs2V/G/o+05QwqPJCRJRQpQGZLpfWILFNdfcUUKJqE+6TiaTOq2teBJ
Cd4Oq1cHBEOOUVk7s2PftvYTsWtaQeSCoBKU1oyKlfBuizcFQ9LaAOC80CumS9Nq
MNqLFSTg5uExNIj6GGDLKtuKKSEkSetL7gDYYUqo5gSU7gBhKEWLa7jpeMElxpKl
XsGwyENFAX6rLV4t7hekuzCetSRiy476U1FiLyE+j5xigHJp656hLsBBUJCf83Ve
XPiGe2GnY7c9B8iicYSjlnsFcGzK0Y0EEfkncMl8QxC2K2cTvufVG8G2iQGk23Gi
ZSVc6R1g3AmLPC5LL0QQL8sp9k4=
-----END CERTIFICATE-----";

            // The PEM text is passed to X509Certificate2 as UTF-8 bytes; a parse failure throws
            // out of get_certificate.
            byte[] buf = StringKit.stringToUTF8Bytes(cert);
            X509Certificate2 c = new X509Certificate2(buf);

            _collection.Add(c);

            collection_ = _collection;
        }

        // 인증서 검사...
        public static bool certificate_validation(System.Object sender_, X509Certificate certificate_, X509Chain chain_, System.Net.Security.SslPolicyErrors ssl_policy_errors_) {
            // With no policy errors, the platform has already accepted the chain, and the pin is
            // not consulted.
            if (ssl_policy_errors_ == System.Net.Security.SslPolicyErrors.None) {
                return true;
            }

            X509CertificateCollection pinned = null;
            get_certificate(ref pinned);
            // On any policy error, such as a name mismatch or an untrusted chain, the presented
            // certificate must be in the pinned collection, and a null certificate is rejected.
            // Contains matches by certificate equality, not by reference.
            return certificate_ != null && pinned.Contains(certificate_);
        }
    }
}
