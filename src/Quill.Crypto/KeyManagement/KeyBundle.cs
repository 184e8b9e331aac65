namespace Quill.Crypto.KeyManagement;

/// <summary>
/// Published key bundle for other users to initiate sessions with this user.
/// </summary>
public sealed class KeyBundle
{
    /// <summary>Ed25519 identity public key.</summary>
    public byte[] IdentityPublicKey { get; }

    /// <summary>Signed prekey ID.</summary>
    public uint SignedPreKeyId { get; }

    /// <summary>Signed prekey X25519 public key.</summary>
    public byte[] SignedPreKeyPublic { get; }

    /// <summary>Signed prekey Ed25519 signature.</summary>
    public byte[] SignedPreKeySignature { get; }

    /// <summary>One-time prekey IDs and their public keys (subset of available pool).</summary>
    public IReadOnlyList<(uint Id, byte[] PublicKey)> OneTimePreKeys { get; }

    /// <summary>
    /// The list and its arrays are stored as given, not copied. An empty list is accepted and means
    /// no one-time prekeys.
    /// </summary>
    public KeyBundle(
        byte[] identityPublicKey,
        uint signedPreKeyId,
        byte[] signedPreKeyPublic,
        byte[] signedPreKeySignature,
        IReadOnlyList<(uint Id, byte[] PublicKey)> oneTimePreKeys)
    {
        IdentityPublicKey = identityPublicKey ?? throw new ArgumentNullException(nameof(identityPublicKey));
        SignedPreKeyId = signedPreKeyId;
        SignedPreKeyPublic = signedPreKeyPublic ?? throw new ArgumentNullException(nameof(signedPreKeyPublic));
        SignedPreKeySignature = signedPreKeySignature ?? throw new ArgumentNullException(nameof(signedPreKeySignature));
        // Ids within the list are not checked for duplicates.
        OneTimePreKeys = oneTimePreKeys ?? throw new ArgumentNullException(nameof(oneTimePreKeys));
    }
}
