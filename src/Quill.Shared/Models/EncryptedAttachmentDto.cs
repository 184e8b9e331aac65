namespace Quill.Shared.Models;

/// <summary>
/// File attachment of a message; only the ciphertext travels.
/// </summary>
public sealed class EncryptedAttachmentDto
{
    public byte[] EncryptedPayload { get; set; } = Array.Empty<byte>();
}
