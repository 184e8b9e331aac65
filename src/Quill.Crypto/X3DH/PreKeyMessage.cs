namespace Quill.Crypto.X3DH;

/// <summary>
/// Message sent by the initiator to initialize an X3DH session.
/// Contains all the metadata the responder needs to derive the same shared secret.
/// </summary>
public sealed class PreKeyMessage
{
    /// <summary>Sender's Ed25519 identity public key.</summary>
    public byte[] SenderIdentityKey { get; }

    /// <summary>Sender's ephemeral X25519 public key for this session.</summary>
    public byte[] EphemeralPublicKey { get; }

    /// <summary>ID of the signed prekey used in key agreement.</summary>
    public uint SignedPreKeyId { get; }

    /// <summary>ID of the one-time prekey used, or null if none was used.</summary>
    public uint? OneTimePreKeyId { get; }

    /// <summary>The first encrypted message (ciphertext with nonce and tag).</summary>
    public byte[] InitialCiphertext { get; }

    /// <summary>
    /// The key fields are stored as given, with no length check, so Deserialize can produce an
    /// instance holding short or empty arrays.
    /// </summary>
    public PreKeyMessage(
        byte[] senderIdentityKey,
        byte[] ephemeralPublicKey,
        uint signedPreKeyId,
        uint? oneTimePreKeyId,
        byte[] initialCiphertext)
    {
        SenderIdentityKey = senderIdentityKey ?? throw new ArgumentNullException(nameof(senderIdentityKey));
        EphemeralPublicKey = ephemeralPublicKey ?? throw new ArgumentNullException(nameof(ephemeralPublicKey));
        SignedPreKeyId = signedPreKeyId;
        OneTimePreKeyId = oneTimePreKeyId;
        InitialCiphertext = initialCiphertext ?? throw new ArgumentNullException(nameof(initialCiphertext));
    }

    /// <summary>
    /// Serializes this message to a byte array for transmission.
    /// Format:
    ///   [senderIdentityKeyLength:4][senderIdentityKey]
    ///   [ephemeralPublicKeyLength:4][ephemeralPublicKey]
    ///   [signedPreKeyId:4]
    ///   [hasOneTimePreKeyId:1][oneTimePreKeyId:4 if present]
    ///   [ciphertextLength:4][ciphertext]
    /// </summary>
    public byte[] Serialize()
    {
        // Integers are written little-endian by BinaryWriter. Lengths are signed 32-bit prefixes,
        // so for a 32-byte key the stream starts 20 00 00 00.
        using var ms = new System.IO.MemoryStream();
        using var writer = new System.IO.BinaryWriter(ms);

        writer.Write(SenderIdentityKey.Length);
        writer.Write(SenderIdentityKey);
        writer.Write(EphemeralPublicKey.Length);
        writer.Write(EphemeralPublicKey);
        writer.Write(SignedPreKeyId);
        // The flag is a single byte, 1 or 0, and the 4-byte id follows only when it is 1.
        // Deserialize relies on this layout to stay aligned.
        writer.Write(OneTimePreKeyId.HasValue);
        if (OneTimePreKeyId.HasValue)
            writer.Write(OneTimePreKeyId.Value);
        writer.Write(InitialCiphertext.Length);
        writer.Write(InitialCiphertext);

        return ms.ToArray();
    }

    /// <summary>
    /// Deserializes a PreKeyMessage from bytes.
    /// </summary>
    public static PreKeyMessage Deserialize(byte[] data)
    {
        // A truncated stream throws EndOfStreamException from the integer reads. Each length is
        // capped at the bytes left, so ReadBytes returns fewer bytes than claimed when the data
        // runs out, and a short trailing field is not detected here.
        using var ms = new System.IO.MemoryStream(data);
        using var reader = new System.IO.BinaryReader(ms);

        // The length is read as a signed int, and a negative value makes ReadBytes throw
        // ArgumentOutOfRangeException.
        int senderKeyLen = reader.ReadInt32();
        var senderKey = reader.ReadBytes(Math.Min(senderKeyLen, (int)(ms.Length - ms.Position)));
        int ephKeyLen = reader.ReadInt32();
        var ephKey = reader.ReadBytes(Math.Min(ephKeyLen, (int)(ms.Length - ms.Position)));
        uint signedPreKeyId = reader.ReadUInt32();
        uint? oneTimeId = reader.ReadBoolean() ? reader.ReadUInt32() : null;
        int ctLen = reader.ReadInt32();
        var ct = reader.ReadBytes(Math.Min(ctLen, (int)(ms.Length - ms.Position)));

        // Bytes left over after the ciphertext are ignored.
        return new PreKeyMessage(senderKey, ephKey, signedPreKeyId, oneTimeId, ct);
    }
}
