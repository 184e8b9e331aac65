using Quill.Crypto.Primitives;

namespace Quill.Crypto.X3DH;

/// <summary>
/// Long-term Ed25519 identity key pair, with derived X25519 keys for DH operations.
/// </summary>
public sealed class IdentityKeyPair
{
    /// <summary>Raw Ed25519 public key (32 bytes).</summary>
    public byte[] PublicKey { get; }

    /// <summary>Raw Ed25519 private key (64 bytes).</summary>
    public byte[] PrivateKey { get; }

    /// <summary>X25519 public key derived from the Ed25519 identity for Diffie-Hellman.</summary>
    public byte[] X25519PublicKey { get; }

    /// <summary>X25519 private key derived from the Ed25519 identity for Diffie-Hellman.</summary>
    public byte[] X25519PrivateKey { get; }

    /// <summary>
    /// Both keys are stored as given, with no length check here, but the conversions below reject a
    /// public key that is not 32 bytes and a private key that is neither 32 nor 64 bytes.
    /// </summary>
    public IdentityKeyPair(byte[] publicKey, byte[] privateKey)
    {
        PublicKey = publicKey ?? throw new ArgumentNullException(nameof(publicKey));
        PrivateKey = privateKey ?? throw new ArgumentNullException(nameof(privateKey));
        X25519PublicKey = Ed25519ToX25519.ConvertPublicKey(publicKey);
        // The X25519 private key comes from the SHA-512 hash of the seed, so the same Ed25519
        // private key always yields the same X25519 key.
        X25519PrivateKey = Ed25519ToX25519.ConvertPrivateKey(privateKey);
    }

    /// <summary>
    /// Generates a new Ed25519 identity key pair with derived X25519 keys.
    /// </summary>
    public static IdentityKeyPair Generate()
    {
        // The private key returned here is 64 bytes, seed followed by public key, which is the
        // form the constructor and Ed25519.Sign expect.
        var (publicKey, privateKey) = Ed25519.GenerateKeyPair();
        return new IdentityKeyPair(publicKey, privateKey);
    }
}
