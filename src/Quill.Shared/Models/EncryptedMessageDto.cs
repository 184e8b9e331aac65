namespace Quill.Shared.Models;

/// <summary>
/// Envelope the relay forwards; only EncryptedPayload is ciphertext, the other fields travel
/// readable.
/// </summary>
public sealed class EncryptedMessageDto
{
    public string MessageId { get; set; } = string.Empty;
    public string SenderId { get; set; } = string.Empty;
    public string RecipientId { get; set; } = string.Empty;
    public byte[] EncryptedPayload { get; set; } = Array.Empty<byte>();
    public DateTime Timestamp { get; set; }
    /// <summary>
    /// Set when the payload starts a new session from the recipient's key bundle.
    /// </summary>
    public bool IsPreKeyMessage { get; set; }
    /// <summary>
    /// Zero means the message does not self-destruct.
    /// </summary>
    public int SelfDestructSeconds { get; set; }
    /// <summary>
    /// Null for a one-to-one message.
    /// </summary>
    public string? GroupId { get; set; }

    /// <summary>ID of a message this one is replying to.</summary>
    public string? ReplyToMessageId { get; set; }

    /// <summary>Logical message type — see <see cref="MessageTypes"/>.</summary>
    public string? MessageType { get; set; }

    /// <summary>Target message for reaction or edit sends.</summary>
    public string? TargetMessageId { get; set; }

    /// <summary>True for one-time-view messages.</summary>
    public bool IsOneTimeView { get; set; }

    /// <summary>Encrypted attachment for a file message.</summary>
    public EncryptedAttachmentDto? Attachment { get; set; }
}
