using Quill.Crypto.Primitives;

namespace Quill.Crypto.X3DH;

/// <summary>
/// One-time prekey used for a single X3DH key agreement.
/// </summary>
public sealed class OneTimePreKey
{
    /// <summary>Unique identifier for this prekey.</summary>
    public uint Id { get; }

    /// <summary>X25519 public key (32 bytes).</summary>
    public byte[] PublicKey { get; }

    /// <summary>X25519 private key (32 bytes).</summary>
    public byte[] PrivateKey { get; }

    /// <summary>
    /// Keys are stored as given, with no length check; ComputeSharedSecret later rejects a private
    /// key that is not exactly 32 bytes.
    /// </summary>
    public OneTimePreKey(uint id, byte[] publicKey, byte[] privateKey)
    {
        Id = id;
        PublicKey = publicKey ?? throw new ArgumentNullException(nameof(publicKey));
        PrivateKey = privateKey ?? throw new ArgumentNullException(nameof(privateKey));
    }

    /// <summary>
    /// Generates a new one-time prekey with the given identifier.
    /// </summary>
    public static OneTimePreKey Generate(uint id)
    {
        // The id is not checked for uniqueness here, so keeping ids distinct is the caller's job.
        var (publicKey, privateKey) = X25519.GenerateKeyPair();
        return new OneTimePreKey(id, publicKey, privateKey);
    }
}
