namespace Quill.Crypto.Protocol;

/// <summary>
/// Kind of an <see cref="EncryptedMessage"/>: a regular Double Ratchet message or a PreKeyMessage (X3DH init).
/// </summary>
public enum MessageType
{
    Regular,
    PreKey,
}
