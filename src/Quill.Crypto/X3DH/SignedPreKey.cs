using Quill.Crypto.Primitives;

namespace Quill.Crypto.X3DH;

/// <summary>
/// Medium-term prekey signed by the identity key.
/// This should be rotated periodically.
/// </summary>
public sealed class SignedPreKey
{
    /// <summary>Unique identifier for this signed prekey.</summary>
    public uint Id { get; }

    /// <summary>X25519 public key (32 bytes).</summary>
    public byte[] PublicKey { get; }

    /// <summary>X25519 private key (32 bytes).</summary>
    public byte[] PrivateKey { get; }

    /// <summary>Ed25519 signature over the public key.</summary>
    public byte[] Signature { get; }

    /// <summary>Timestamp when this prekey was created.</summary>
    public DateTime CreatedAt { get; }

    /// <summary>
    /// CreatedAt is taken as given. Generate always passes a UTC time, but this constructor does
    /// not enforce that.
    /// </summary>
    public SignedPreKey(uint id, byte[] publicKey, byte[] privateKey, byte[] signature, DateTime createdAt)
    {
        Id = id;
        PublicKey = publicKey ?? throw new ArgumentNullException(nameof(publicKey));
        PrivateKey = privateKey ?? throw new ArgumentNullException(nameof(privateKey));
        Signature = signature ?? throw new ArgumentNullException(nameof(signature));
        CreatedAt = createdAt;
    }

    /// <summary>
    /// Generates a new signed prekey with the given identifier and signs it with the identity key.
    /// </summary>
    public static SignedPreKey Generate(uint id, byte[] identityPrivateKey)
    {
        var (publicKey, privateKey) = X25519.GenerateKeyPair();
        // The signature covers only the raw 32-byte public key. The id and the timestamp are not
        // signed, so they can change without breaking verification.
        var signature = Ed25519.Sign(publicKey, identityPrivateKey);

        // identityPrivateKey may be a 32-byte seed or a 64-byte seed plus public key, because Sign
        // accepts either through ExtractSeed.
        return new SignedPreKey(id, publicKey, privateKey, signature, DateTime.UtcNow);
    }
}
