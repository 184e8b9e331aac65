namespace Quill.Shared.Models;

/// <summary>
/// Logical message type carried in <see cref="EncryptedMessageDto.MessageType"/>.
/// When the field is null/empty the message is treated as Text (the default).
/// </summary>
public static class MessageTypes
{
    public const string Text = "text";
    public const string Reaction = "reaction";
    public const string Edit = "edit";

    /// <summary>
    /// Todo-list task sync (add / edit / toggle / delete / snapshot).
    /// The encrypted payload is a JSON-encoded <see cref="TaskSyncOp"/>.
    /// </summary>
    public const string TaskSync = "task-sync";
}
