/*
 * Unit tests for the server clock, the version type, the ring buffer, certificate pinning and the
 * encrypted file cache. These run without a CDN; only the clock and cache tests reset the fixture
 * first. Each test checks results on small, hand-traced inputs.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using core;
using core.foundation;
using core.net;
using core.net.web.socket;
using core.system;
using Xunit;

public class CoreUnitTests
{
	[Fact]
	public void ServerClockFollowsTheServer()
	{
		CoreFixture.Fresh();
		Core core = CSingleton<Core>.Instance;
		// timestamp() follows the last value set and may be at most one second ahead of it.
		core.SetServerTimeStamp(1000);
		Assert.InRange(core.timestamp(), 1000ul, 1001ul);
		// A value beyond 32 bits has to survive, so the clock holds 64-bit seconds.
		core.SetServerTimeStamp(5000000000);
		Assert.InRange(core.timestamp(), 5000000000ul, 5000000001ul);
	}

	[Fact]
	public void VersionParsesComparesAndPacks()
	{
		// "1.2.x.9" reads as 1.2.0: the x becomes 0 and the fourth part is dropped.
		version v = new version("1.2.x.9");
		Assert.Equal("v1.2.0", string.Format("v{0}", v));
		Assert.True(new version(1, 3) > v);
		// The packed form puts major in bits 48 and up and minor in bits 32 to 47. For 1.2.0 that
		// is (1 << 48) | (2 << 32).
		Assert.Equal((1ul << 48) | (2ul << 32), v.get_version());
		Assert.Equal(v, new version(v.get_version_network_order()));
		Assert.True(v.is_client_confirm(new version(1, 2, 7).get_version_network_order()));
		Assert.Equal("0.0.10", Core.CoreVersion.ToString());
		// A version is not equal to a string, even one with the same text.
		Assert.False(v.Equals("1.2.0"));
		Assert.True(version.TryParse("1.2.7", out version parsed) && parsed == new version(1, 2, 7));
		Assert.False(version.TryParse("1.x.7", out parsed));
		Assert.False(version.TryParse(null, out parsed));
	}

	[Fact]
	public void RingBufferKeepsOrderAcrossTheWrap()
	{
		// Capacity 8. The test traces: put 1 to 6, drop 4 (5 and 6 remain), then put 7 to 10,
		// which wraps past the end, giving 6 bytes in order.
		CRingBuffer ring = new CRingBuffer(8);
		byte[] buf = new byte[8];
		ring.PutData(new byte[] { 1, 2, 3, 4, 5, 6 }, 6);
		Assert.True(ring.ProceedData(4));
		ring.PutData(new byte[] { 7, 8, 9, 10 }, 4);
		Assert.Equal(6, ring.Count);
		// ReadData copies without removing, so GetData can take the same 6 bytes afterwards.
		Assert.True(ring.ReadData(buf, 6));
		Assert.True(ring.GetData(buf, 6));
		Assert.Equal(new byte[] { 5, 6, 7, 8, 9, 10 }, buf[..6]);
		Assert.Equal(0, ring.Count);
		Assert.False(ring.GetData(buf, 1));
		// Nine bytes exceed the capacity and are refused. The buffer stays empty.
		ring.PutData(new byte[9], 9);
		Assert.Equal(0, ring.Count);
		// A write that would fill all 8 bytes would read as empty; it is refused and the 7 stay.
		ring.PutData(new byte[] { 1, 2, 3, 4, 5, 6, 7 }, 7);
		ring.PutData(new byte[] { 8 }, 1);
		Assert.Equal(7, ring.Count);
		IntPtr one = System.Runtime.InteropServices.Marshal.AllocHGlobal(1);
		// The pointer overload is refused on the full buffer as well.
		ring.PutData(one, 1);
		System.Runtime.InteropServices.Marshal.FreeHGlobal(one);
		Assert.Equal(7, ring.Count);
	}

	[Fact]
	public void CertificatePinningAcceptsOnlyThePinnedCertificate()
	{
		X509CertificateCollection pinned = null;
		certificate.get_certificate(ref pinned);
		X509Certificate2 cert = (X509Certificate2)pinned[0];
		Assert.Contains("playvegasslot.com", cert.Subject);
		SslPolicyErrors bad = SslPolicyErrors.RemoteCertificateChainErrors;
		// The pinned certificate is accepted even with chain errors reported. Loading it from its
		// raw bytes shows the match is on the certificate's content, not the object.
		Assert.True(certificate.certificate_validation(null, X509CertificateLoader.LoadCertificate(cert.RawData), null, bad));

		using RSA rsa = RSA.Create(2048);
		var req = new CertificateRequest("CN=other", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
		X509Certificate2 other = req.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
		// A self-signed certificate that differs from the pin is rejected when there are errors,
		// and so is a null one.
		Assert.False(certificate.certificate_validation(null, other, null, bad));
		Assert.False(certificate.certificate_validation(null, null, null, bad));
		// With no policy errors, any certificate passes without a pin check.
		Assert.True(certificate.certificate_validation(null, other, null, SslPolicyErrors.None));
	}

	[Fact]
	public void CryptoCacheRoundTripsAndRefusesShortKeys()
	{
		CoreFixture.Fresh();
		// A 32-character key. The short key further down is refused for both writing and reading.
		string key = "0123456789abcdef0123456789abcdef";
		CryptoCache cache = new CryptoCache("/cc", key);
		byte[] data = { 1, 2, 3, 4 };
		Assert.True(cache.cache("k", data, 5));
		// The bytes on disk are not the plain data, and the file is named by the hash of the key.
		Assert.NotEqual(data, System.IO.File.ReadAllBytes(cache.CachedPath + "/" + core.system.crypto.Crypto.GetHashKeyByUniqueValue("k")));
		Assert.Equal(data, new CryptoCache("/cc", key).load("k", 5));
		// Loading with a different key returns null, as does loading at a version other than the
		// one cached.
		Assert.Null(new CryptoCache("/cc", "fedcba9876543210fedcba9876543210").load("k", 5));
		Assert.Null(cache.load("k", 6));
		// After the version 6 load, k no longer reads as cached at version 5.
		Assert.False(cache.isCached("k", 5));

		CryptoCache shortKey = new CryptoCache("/cc", "short");
		Assert.False(shortKey.cache("k", data, 1));
		Assert.Null(shortKey.load("k", 1));
		// remove is called on a key that this cache never wrote.
		shortKey.remove("k");
	}
}
