namespace Quill.Crypto.X3DH;

/// <summary>
/// Public prekey bundle that a responder publishes for other parties to initiate sessions.
/// </summary>
public sealed class PreKeyBundle
{
    /// <summary>Ed25519 identity public key of the bundle owner.</summary>
    public byte[] IdentityKey { get; }

    /// <summary>Identifier of the current signed prekey.</summary>
    public uint SignedPreKeyId { get; }

    /// <summary>X25519 public key of the current signed prekey.</summary>
    public byte[] SignedPreKey { get; }

    /// <summary>Ed25519 signature over the signed prekey public key.</summary>
    public byte[] SignedPreKeySignature { get; }

    /// <summary>Identifier of an optional one-time prekey, or null if none available.</summary>
    public uint? OneTimePreKeyId { get; }

    /// <summary>X25519 public key of the optional one-time prekey, or null if none available.</summary>
    public byte[]? OneTimePreKey { get; }

    /// <summary>
    /// The one-time id and key are separate optional values and are not checked against each other.
    /// InitiateSession uses the key to decide whether to compute dh4 and only passes the id
    /// through.
    /// </summary>
    public PreKeyBundle(
        byte[] identityKey,
        uint signedPreKeyId,
        byte[] signedPreKey,
        byte[] signedPreKeySignature,
        uint? oneTimePreKeyId = null,
        byte[]? oneTimePreKey = null)
    {
        IdentityKey = identityKey ?? throw new ArgumentNullException(nameof(identityKey));
        SignedPreKeyId = signedPreKeyId;
        SignedPreKey = signedPreKey ?? throw new ArgumentNullException(nameof(signedPreKey));
        SignedPreKeySignature = signedPreKeySignature ?? throw new ArgumentNullException(nameof(signedPreKeySignature));
        OneTimePreKeyId = oneTimePreKeyId;
        // No copy is made, so a caller that changes the array afterwards changes the bundle.
        OneTimePreKey = oneTimePreKey;
    }
}
