namespace Quill.Shared.Models;

// ================================================================
// Shared todo-list task-sync payload.
// ----------------------------------------------------------------
// Sent as the UTF-8 JSON body of an E2EE group message whose
// MessageType is MessageTypes.TaskSync. Op is one of "add", "edit",
// "toggle", "delete" for incremental sync, or "snapshot" for a
// full-list reconciliation.
// ================================================================
public sealed class TaskSyncOp
{
    /// <summary>
    /// Unknown Op values are not listed here; the recognised ones are above.
    /// </summary>
    public string Op { get; set; } = string.Empty;
    public string ConversationId { get; set; } = string.Empty;

    /// <summary>
    /// Null when the op is not tied to a group.
    /// </summary>
    public string? GroupId { get; set; }

    /// <summary>Stable item identifier shared by all peers in the group.</summary>
    public string RemoteId { get; set; } = string.Empty;
    /// <summary>
    /// Nullable fields left null mean no change in that field for an incremental op.
    /// </summary>
    public string? Title { get; set; }
    public bool? IsCompleted { get; set; }
    public int? Order { get; set; }
    public string? LinkedMessageId { get; set; }

    /// <summary>Sender's clock when this edit happened — used for merge ordering.</summary>
    public DateTime UpdatedAt { get; set; }

    /// <summary>Full item list for Op == "snapshot"; null for incremental ops.</summary>
    public List<TaskSyncOp>? Snapshot { get; set; }
}
