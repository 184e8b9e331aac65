/*
 * Unit tests for the Quill.Crypto primitives: AES-256-GCM sealing, Ed25519 signing, X25519
 * agreement (including identity keys converted from Ed25519), HKDF-SHA256 against fixed vectors,
 * and the random and constant-time helpers. Each test builds its own keys, so the tests share no
 * state.
 */
using System.Security.Cryptography;
using Quill.Crypto.Primitives;
using Quill.Crypto.X3DH;

namespace Quill.Tests;

public class PrimitivesTests
{
    [Fact]
    public void Aes256Gcm_RoundTrips_AndRefusesTamperingAndBadSizes()
    {
        var key = Aes256Gcm.GenerateKey();
        var plaintext = "hello"u8.ToArray();
        var ad = "header"u8.ToArray();

        var sealedData = Aes256Gcm.Encrypt(plaintext, key, ad);
        // The sealed output is nonce, ciphertext and tag together, so for the 5-byte "hello" its
        // length is NonceSize + 5 + TagSize.
        Assert.Equal(Aes256Gcm.NonceSize + plaintext.Length + Aes256Gcm.TagSize, sealedData.Length);
        Assert.Equal(plaintext, Aes256Gcm.Decrypt(sealedData, key, ad));

        // The same key with different associated data must fail authentication, not return
        // garbage.
        Assert.ThrowsAny<CryptographicException>(() => Aes256Gcm.Decrypt(sealedData, key, "other"u8.ToArray()));
        // Flips one bit at offset NonceSize in place, so the next decrypt must fail.
        sealedData[Aes256Gcm.NonceSize] ^= 1;
        Assert.ThrowsAny<CryptographicException>(() => Aes256Gcm.Decrypt(sealedData, key, ad));

        // A 16-byte key is rejected up front as an argument error, since AES-256 needs a 32-byte
        // key.
        Assert.Throws<ArgumentException>(() => Aes256Gcm.Encrypt(plaintext, new byte[16]));
        Assert.Throws<ArgumentException>(() => Aes256Gcm.Decrypt(new byte[27], key));
    }

    [Fact]
    public void Ed25519_SignsAndVerifies_WithSeedOrFullKey()
    {
        var (publicKey, privateKey) = Ed25519.GenerateKeyPair();
        var message = "message"u8.ToArray();
        var signature = Ed25519.Sign(message, privateKey);

        Assert.True(Ed25519.Verify(message, signature, publicKey));
        Assert.False(Ed25519.Verify("massage"u8.ToArray(), signature, publicKey));
        // A 31-byte public key makes Verify return false rather than throw.
        Assert.False(Ed25519.Verify(message, signature, publicKey[..31]));
        // Signing with only the first SeedSize bytes of the private key must give the same
        // signature, so Sign accepts either key form.
        Assert.Equal(signature, Ed25519.Sign(message, privateKey[..Ed25519.SeedSize]));
    }

    [Fact]
    public void X25519_BothSidesAgree_AndZeroPublicKeyThrows()
    {
        var alice = X25519.GenerateKeyPair();
        var bob = X25519.GenerateKeyPair();

        Assert.Equal(
            X25519.ComputeSharedSecret(alice.PrivateKey, bob.PublicKey),
            X25519.ComputeSharedSecret(bob.PrivateKey, alice.PublicKey));
        // An all-zero 32-byte public key must be refused with InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => X25519.ComputeSharedSecret(alice.PrivateKey, new byte[32]));
    }

    [Fact]
    public void Ed25519ToX25519_ConvertedIdentityKeysAgree()
    {
        var a = IdentityKeyPair.Generate();
        var b = IdentityKeyPair.Generate();

        // The X25519 forms derived from two Ed25519 identity keys must reach the same secret from
        // either side.
        Assert.Equal(
            X25519.ComputeSharedSecret(a.X25519PrivateKey, b.X25519PublicKey),
            X25519.ComputeSharedSecret(b.X25519PrivateKey, a.X25519PublicKey));
    }

    [Fact]
    public void HkdfSha256_MatchesRfc5869TestCase1()
    {
        var ikm = Enumerable.Repeat((byte)0x0b, 22).ToArray();
        var salt = Convert.FromHexString("000102030405060708090a0b0c");
        var info = Convert.FromHexString("f0f1f2f3f4f5f6f7f8f9");
        var okm = Convert.FromHexString(
            "3cb25f25faacd57a90434f64d0362f2a2d2d0a90cf1a5a4c5db02d56ecc4c5bf34007208d5b887185865");

        // 42 is the requested output length in bytes, matching the 42-byte expected output; the
        // one-shot call must equal Extract followed by Expand.
        Assert.Equal(okm, HkdfSha256.DeriveKey(ikm, salt, info, 42));
        var prk = HkdfSha256.Extract(salt, ikm);
        Assert.Equal(Convert.FromHexString("077709362c2e32df0ddc3f0dc47bba6390b6c73bb50f9c3122ec844ad7c2b3e5"), prk);
        Assert.Equal(okm, HkdfSha256.Expand(prk, info, 42));
    }

    [Fact]
    public void SecureRandomAndConstantTime_FollowTheirRules()
    {
        // A request for zero bytes is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => SecureRandom.GenerateBytes(0));

        Assert.True(ConstantTime.Equals(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
        Assert.False(ConstantTime.Equals(new byte[] { 1, 2 }, new byte[] { 1, 3 }));
        // Arrays of different lengths compare unequal even when one is a prefix of the other.
        Assert.False(ConstantTime.Equals(new byte[] { 1, 2 }, new byte[] { 1 }));
        // Two nulls count as equal, while null against an array does not.
        Assert.True(ConstantTime.Equals(null, null));
        Assert.False(ConstantTime.Equals(null, new byte[] { 1 }));

        var secret = new byte[] { 7, 8, 9 };
        // ZeroMemory clears the array in place.
        ConstantTime.ZeroMemory(secret);
        Assert.All(secret, b => Assert.Equal(0, b));
    }
}
