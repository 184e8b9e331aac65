namespace Quill.Crypto.Protocol;

/// <summary>
/// Represents an encrypted message ready for transport.
/// Contains the Double Ratchet header and AES-256-GCM ciphertext.
/// </summary>
public sealed class EncryptedMessage
{
    /// <summary>Indicates whether this is a regular Double Ratchet message or a PreKeyMessage (X3DH init).</summary>
    public MessageType Type { get; }

    /// <summary>Sender's Ed25519 identity public key (included in prekey messages for identification).</summary>
    public byte[] SenderIdentityKey { get; }

    /// <summary>Ephemeral X25519 public key (only set for prekey messages).</summary>
    public byte[]? EphemeralKey { get; }

    /// <summary>One-time prekey ID used in X3DH (only set for prekey messages).</summary>
    public uint? OneTimePreKeyId { get; }

    /// <summary>Signed prekey ID (only set for prekey messages to identify which SPK was used).</summary>
    public uint SignedPreKeyId { get; }

    /// <summary>Serialized Double Ratchet header.</summary>
    public byte[] HeaderBytes { get; }

    /// <summary>AES-GCM encrypted payload (nonce + ciphertext + tag).</summary>
    public byte[] Ciphertext { get; }

    /// <summary>
    /// Fields that the property comments mark as prekey-only are not checked against Type, so any
    /// combination can be built.
    /// </summary>
    public EncryptedMessage(
        MessageType type,
        byte[] senderIdentityKey,
        byte[]? ephemeralKey,
        uint? oneTimePreKeyId,
        uint signedPreKeyId,
        byte[] headerBytes,
        byte[] ciphertext)
    {
        Type = type;
        SenderIdentityKey = senderIdentityKey ?? throw new ArgumentNullException(nameof(senderIdentityKey));
        EphemeralKey = ephemeralKey;
        OneTimePreKeyId = oneTimePreKeyId;
        SignedPreKeyId = signedPreKeyId;
        HeaderBytes = headerBytes ?? throw new ArgumentNullException(nameof(headerBytes));
        Ciphertext = ciphertext ?? throw new ArgumentNullException(nameof(ciphertext));
    }

    /// <summary>
    /// Serializes this message to bytes for transport.
    /// </summary>
    public byte[] Serialize()
    {
        using var ms = new MemoryStream();
        using var writer = new BinaryWriter(ms);

        // Type is written as one byte, so its value must fit in the range 0 to 255.
        writer.Write((byte)Type);
        writer.Write(SenderIdentityKey.Length);
        writer.Write(SenderIdentityKey);

        // The presence flag comes before the key, so a null key and an empty key are encoded
        // differently and survive a round trip as different values.
        if (EphemeralKey != null)
        {
            writer.Write(true);
            writer.Write(EphemeralKey.Length);
            writer.Write(EphemeralKey);
        }
        else
        {
            writer.Write(false);
        }

        if (OneTimePreKeyId.HasValue)
        {
            writer.Write(true);
            writer.Write(OneTimePreKeyId.Value);
        }
        else
        {
            writer.Write(false);
        }

        // The signed prekey id is always written, even for regular messages, where it is whatever
        // value the caller passed in.
        writer.Write(SignedPreKeyId);
        writer.Write(HeaderBytes.Length);
        writer.Write(HeaderBytes);
        writer.Write(Ciphertext.Length);
        writer.Write(Ciphertext);

        return ms.ToArray();
    }

    /// <summary>
    /// Deserializes an encrypted message from bytes.
    /// </summary>
    public static EncryptedMessage Deserialize(byte[] data)
    {
        using var ms = new MemoryStream(data);
        using var reader = new BinaryReader(ms);

        // The type byte is cast without a range check, so an unknown value still becomes a
        // MessageType.
        var type = (MessageType)reader.ReadByte();

        int senderKeyLen = reader.ReadInt32();
        var senderKey = reader.ReadBytes(Math.Min(senderKeyLen, (int)(ms.Length - ms.Position)));

        byte[]? ephemeralKey = null;
        // The fields are read back in exactly the order Serialize wrote them. Changing that order
        // in one method and not the other breaks the format.
        if (reader.ReadBoolean())
        {
            int ekLen = reader.ReadInt32();
            ephemeralKey = reader.ReadBytes(Math.Min(ekLen, (int)(ms.Length - ms.Position)));
        }

        uint? oneTimeId = null;
        if (reader.ReadBoolean())
        {
            oneTimeId = reader.ReadUInt32();
        }

        uint signedPreKeyId = reader.ReadUInt32();

        int headerLen = reader.ReadInt32();
        // Each length is capped at the bytes left, so ReadBytes returns fewer bytes than headerLen
        // if the data is truncated, and that shortfall is not detected here. A negative length
        // throws instead.
        var headerBytes = reader.ReadBytes(Math.Min(headerLen, (int)(ms.Length - ms.Position)));

        int ctLen = reader.ReadInt32();
        var ciphertext = reader.ReadBytes(Math.Min(ctLen, (int)(ms.Length - ms.Position)));

        // Bytes left over after the ciphertext are ignored.
        return new EncryptedMessage(type, senderKey, ephemeralKey, oneTimeId, signedPreKeyId, headerBytes, ciphertext);
    }
}
