using System.Security.Cryptography;
using Org.BouncyCastle.Math.EC.Rfc7748;

namespace Quill.Crypto.Primitives;

/// <summary>
/// Converts Ed25519 keys to their X25519 (Curve25519 Montgomery form) equivalents.
/// Used in X3DH to derive X25519 keys from an Ed25519 identity key pair.
///
/// The conversion formula (RFC 8032 to RFC 7748):
///   u = (1 + y) / (1 - y)  where y is the Edwards y-coordinate
///   The sign bit is dropped.
///
/// For private keys, we hash the 32-byte Ed25519 seed with SHA-512,
/// then use the first 32 bytes with clamping applied.
/// </summary>
public static class Ed25519ToX25519
{
    private const int KeySize = 32;

    /// <summary>
    /// Converts an Ed25519 public key to an X25519 public key.
    /// </summary>
    public static byte[] ConvertPublicKey(byte[] ed25519PublicKey)
    {
        // Only the length is checked. A point that does not decode to a valid curve point still
        // produces an output.
        ArgumentNullException.ThrowIfNull(ed25519PublicKey);
        if (ed25519PublicKey.Length != KeySize)
            throw new ArgumentException($"Ed25519 public key must be {KeySize} bytes.", nameof(ed25519PublicKey));

        var x25519PublicKey = new byte[KeySize];

        // Convert Edwards y-coordinate to Montgomery u-coordinate
        ConvertEdwardsToMontgomeryPublic(ed25519PublicKey, x25519PublicKey);

        return x25519PublicKey;
    }

    /// <summary>
    /// Converts an Ed25519 private key (seed + public) to an X25519 private key.
    ///
    /// The Ed25519 private key is 64 bytes: seed (32) + public key (32).
    /// The X25519 private key is derived by:
    ///   1. Compute SHA-512 of the Ed25519 seed.
    ///   2. Take the first 32 bytes of the hash.
    ///   3. Apply X25519 clamping (clear low 3 bits, clear high bit, set second-highest bit).
    /// </summary>
    public static byte[] ConvertPrivateKey(byte[] ed25519PrivateKey)
    {
        ArgumentNullException.ThrowIfNull(ed25519PrivateKey);

        // A 32-byte seed and a 64-byte key with the same seed give the same result.
        var seed = Ed25519.ExtractSeed(ed25519PrivateKey);
        var hash = SHA512.HashData(seed);

        var x25519PrivateKey = new byte[KeySize];
        Buffer.BlockCopy(hash, 0, x25519PrivateKey, 0, KeySize);

        // X25519 clamping
        x25519PrivateKey[0] &= 248;
        x25519PrivateKey[KeySize - 1] &= 127;
        x25519PrivateKey[KeySize - 1] |= 64;

        // The full 64-byte hash is cleared. The copied half is returned to the caller, who owns
        // it.
        CryptographicOperations.ZeroMemory(hash);
        return x25519PrivateKey;
    }

    private static void ConvertEdwardsToMontgomeryPublic(byte[] edwardsPublicKey, byte[] montgomeryPublicKey)
    {
        // The Edwards y coordinate with sign bit cleared is the input.
        // u = (1 + y) / (1 - y) mod p
        // We use BouncyCastle's field arithmetic directly.

        // y as field element
        var y = new byte[KeySize];
        Buffer.BlockCopy(edwardsPublicKey, 0, y, 0, KeySize);
        // Bit 255 is the sign of x, and u does not depend on it, so it is cleared before decoding.
        y[KeySize - 1] &= 0x7F;

        // Allocate field elements
        var one = X25519Field.Create();
        var yField = X25519Field.Create();
        var onePlusY = X25519Field.Create();
        var oneMinusY = X25519Field.Create();
        var u = X25519Field.Create();

        // Set one = 1
        X25519Field.One(one);

        // Decode y from bytes
        X25519Field.Decode(y, 0, yField);

        // Compute 1 + y
        X25519Field.Add(one, yField, onePlusY);

        // Compute 1 - y
        X25519Field.Sub(one, yField, oneMinusY);

        // Invert 1 - y
        X25519Field.Inv(oneMinusY, oneMinusY);

        // Compute u = (1 + y) / (1 - y)
        X25519Field.Mul(onePlusY, oneMinusY, u);

        // Normalize and encode
        X25519Field.Normalize(u);
        // Normalize fully reduces the value mod 2^255-19 before encoding, so the output is
        // canonical.
        X25519Field.Encode(u, montgomeryPublicKey, 0);
    }
}
